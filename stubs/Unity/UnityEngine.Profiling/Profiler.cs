// Stand-in for Unity's UnityEngine.Profiling.Profiler: memory figures from the .NET GC.
using System;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        /// <summary>Bytes in use on the managed heap.</summary>
        public static long GetTotalAllocatedMemoryLong() => GC.GetTotalMemory(false);

        /// <summary>Bytes the GC has committed but that are not in use.</summary>
        public static long GetTotalUnusedReservedMemoryLong() => Math.Max(0L, GC.GetGCMemoryInfo().TotalCommittedBytes - GC.GetTotalMemory(false));
    }
}

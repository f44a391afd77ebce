// Stand-in for Unity's UnityEngine.ResourceManagement handles: every load here finishes at once, so a handle
// holds its result and status from the start.
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    public struct AsyncOperationHandle
    {
        internal object _result;
        public AsyncOperationStatus Status { get; internal set; }
        public object Result => _result;
    }

    public struct AsyncOperationHandle<T>
    {
        internal AsyncOperationHandle(T result, bool succeeded)
        {
            Result = result;
            Status = succeeded ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
        }

        public T Result { get; }
        public AsyncOperationStatus Status { get; }
        public Task<T> Task => System.Threading.Tasks.Task.FromResult(Result);

        /// <summary>
        /// Gives the stored result at once, where Unity's WaitForCompletion blocks until the load
        /// finishes.
        /// </summary>
        public T WaitForCompletion() => Result;

        public TaskAwaiter<T> GetAwaiter() => Task.GetAwaiter();

        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<T> handle)
        {
            return new AsyncOperationHandle { _result = handle.Result, Status = handle.Status };
        }
    }
}

namespace UnityEngine.ResourceManagement.ResourceLocations
{
    public interface IResourceLocation
    {
        string PrimaryKey { get; }
    }
}

// Stand-in for Unity's Time: a fixed deltaTime (EngineLoop.DeltaTime) so that runs repeat.
namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => EngineLoop.DeltaTime * timeScale;
        public static float unscaledDeltaTime => EngineLoop.DeltaTime;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            if (frameCount > 0)
            {
                time += deltaTime;
                unscaledTime += unscaledDeltaTime;
            }
            frameCount++;
        }

        internal static void Reset()
        {
            time = 0;
            unscaledTime = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}

// Stand-in for the engine's UnityEngine.Time: the frame clock, advanced by EngineLoop.Step.
namespace UnityEngine
{
    public static class Time
    {
        static float s_TimeScale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>The engine's clock in seconds since start (advanced frame by frame by the host).</summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value < 0f ? 0f : value; } }

        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            unscaledTime += seconds;
            deltaTime = seconds * s_TimeScale;
            time += deltaTime;
        }
    }
}

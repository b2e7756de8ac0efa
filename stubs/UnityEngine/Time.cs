// Stand-in for the Unity engine (headless): Time, from the real clock.
namespace UnityEngine
{
    public static class Time
    {
        private static float s_time;
        private static float s_deltaTime;
        private static int s_frameCount;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;

        public static float time { get { return s_time; } }
        public static float deltaTime { get { return s_deltaTime; } }
        /// <summary>
        /// This is the scaled delta here, unlike Unity, whose unscaledDeltaTime ignores timeScale.
        /// </summary>
        public static float unscaledDeltaTime { get { return s_deltaTime; } }
        public static float realtimeSinceStartup { get { return Engine.Now; } }
        public static float timeSinceLevelLoad { get { return s_time; } }
        public static int frameCount { get { return s_frameCount; } }

        internal static void BeginFrame(float realDelta)
        {
            s_frameCount++;
            s_deltaTime = realDelta * timeScale;
            s_time += s_deltaTime;
        }
    }
}

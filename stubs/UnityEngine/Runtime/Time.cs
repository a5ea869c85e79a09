// Stand-in for UnityEngine.Time (Unity engine): every value is driven by PlayerLoop.RunFrame.
namespace UnityEngine
{
    /// <summary>
    /// Values change only when Advance is called, once per frame, and realtimeSinceStartup returns
    /// that same summed unscaled time rather than real clock time as in Unity.
    /// </summary>
    public static class Time
    {
        private static float s_timeScale = 1f;
        internal static float s_time;
        internal static float s_deltaTime;
        internal static float s_unscaledTime;
        internal static float s_unscaledDeltaTime;
        internal static float s_fixedTime;
        internal static int s_frameCount;
        internal static bool s_inFixedUpdate;

        public static float time
        {
            get { return s_inFixedUpdate ? s_fixedTime : s_time; }
        }

        public static float deltaTime
        {
            get { return s_inFixedUpdate ? fixedDeltaTime : s_deltaTime; }
        }

        public static float unscaledTime
        {
            get { return s_unscaledTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_unscaledDeltaTime; }
        }

        public static float realtimeSinceStartup
        {
            get { return s_unscaledTime; }
        }

        public static float fixedTime
        {
            get { return s_fixedTime; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static int frameCount
        {
            get { return s_frameCount; }
        }

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance(float unscaledDelta)
        {
            s_frameCount++;
            s_unscaledDeltaTime = unscaledDelta;
            s_unscaledTime += unscaledDelta;
            s_deltaTime = unscaledDelta * s_timeScale;
            s_time += s_deltaTime;
        }

        internal static void Reset()
        {
            s_timeScale = 1f;
            s_time = s_deltaTime = s_unscaledTime = s_unscaledDeltaTime = s_fixedTime = 0f;
            s_frameCount = 0;
            s_inFixedUpdate = false;
            fixedDeltaTime = 0.02f;
        }
    }
}

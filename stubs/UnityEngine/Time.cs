// Stand-in for Unity's engine (UnityEngine): Time. Every frame is a fixed 1/60 s step (times timeScale), so runs repeat exactly.
namespace UnityEngine
{
    public static class Time
    {
        private const float FrameStep = 1f / 60f;
        private const float FixedStep = 0.02f;
        internal static double s_Time, s_Realtime, s_FixedTime;
        private static float s_TimeScale = 1f;
        private static bool s_InFixedStep;

        public static int frameCount { get; private set; }
        public static float timeScale { get => s_TimeScale; set => s_TimeScale = value < 0f ? 0f : value; }
        public static float deltaTime => s_InFixedStep ? FixedStep : FrameStep * s_TimeScale;
        public static float unscaledDeltaTime => FrameStep;
        public static float fixedDeltaTime => FixedStep;
        public static float fixedUnscaledDeltaTime => FixedStep;
        public static float time => (float)(s_InFixedStep ? s_FixedTime : s_Time);
        public static float realtimeSinceStartup => (float)s_Realtime;

        internal static void BeginFrame()
        {
            frameCount++;
            s_Time += FrameStep * s_TimeScale;
            s_Realtime += FrameStep;
        }

        /// <summary>Advances fixed time by one step while it is behind the frame's time.</summary>
        internal static bool NextFixedStep()
        {
            s_InFixedStep = s_FixedTime + FixedStep <= s_Time + 1e-6;
            if (s_InFixedStep) s_FixedTime += FixedStep;
            return s_InFixedStep;
        }

        internal static void Reset()
        {
            frameCount = 0;
            s_Time = s_Realtime = s_FixedTime = 0;
            s_TimeScale = 1f;
            s_InFixedStep = false;
        }
    }
}

// Stand-in for the Unity engine: Time, driven by EngineLoop's fixed frame time. Not Unity's code.
namespace UnityEngine
{
    public static class Time
    {
        static float s_TimeScale = 1f;
        internal static float s_Time, s_UnscaledTime;
        internal static bool s_InFixedStep;

        public static float timeScale
        {
            get => s_TimeScale;
            set => s_TimeScale = value < 0f ? 0f : value;
        }

        // Inside FixedUpdate Unity reports the fixed step as deltaTime; one fixed step runs per frame.
        public static float deltaTime => s_InFixedStep ? fixedDeltaTime : EngineLoop.FrameTime * s_TimeScale;
        public static float unscaledDeltaTime => EngineLoop.FrameTime;
        public static float fixedDeltaTime => s_TimeScale > 0f ? EngineLoop.FrameTime * s_TimeScale : EngineLoop.FrameTime;
        public static float time => s_Time;
        public static float unscaledTime => s_UnscaledTime;

        // The loop's unscaled clock rather than the wall clock, so runs and tests repeat exactly.
        public static float realtimeSinceStartup => s_UnscaledTime;

        internal static void Advance()
        {
            s_Time += EngineLoop.FrameTime * s_TimeScale;
            s_UnscaledTime += EngineLoop.FrameTime;
        }

        internal static void Reset()
        {
            s_Time = 0f;
            s_UnscaledTime = 0f;
            s_TimeScale = 1f;
            s_InFixedStep = false;
        }
    }
}

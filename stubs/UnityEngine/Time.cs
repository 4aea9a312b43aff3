// Stands in for the Unity engine's Time: simulated, each frame advances by a fixed step so runs repeat.
namespace UnityEngine
{
    public static class Time
    {
        const float k_Step = 1f / 30f;

        static float s_DeltaTime;
        static float s_Time;
        static float s_UnscaledTime;
        static int s_FrameCount;
        // True while the engine runs FixedUpdate: deltaTime is then the fixed step, as in Unity.
        internal static bool s_InFixedStep;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;

        public static float deltaTime { get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; } }
        public static float smoothDeltaTime { get { return s_DeltaTime; } }
        public static float time { get { return s_Time; } }
        public static float unscaledTime { get { return s_UnscaledTime; } }
        public static float realtimeSinceStartup { get { return s_UnscaledTime; } }
        public static int frameCount { get { return s_FrameCount; } }

        internal static void BeginFrame()
        {
            s_FrameCount++;
            s_DeltaTime = k_Step * timeScale;
            s_Time += s_DeltaTime;
            s_UnscaledTime += k_Step;
        }

        internal static void Reset()
        {
            s_DeltaTime = 0f;
            s_Time = 0f;
            s_UnscaledTime = 0f;
            s_FrameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}

// Stand-in for the Unity engine's Time: the host advances it frame by frame (Engine.Step); nothing
// reads the machine clock.
namespace UnityEngine
{
    public static class Time
    {
        internal static double now, unscaledNow, fixedNow;
        internal static float delta, unscaledDelta;
        internal static bool inFixedStep;

        public static float time => (float)(inFixedStep ? fixedNow : now);
        public static float deltaTime => inFixedStep ? fixedDeltaTime : delta;
        public static float unscaledTime => (float)unscaledNow;
        public static float unscaledDeltaTime => unscaledDelta;
        public static float realtimeSinceStartup => (float)unscaledNow;
        public static float timeSinceLevelLoad => (float)now;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }
}

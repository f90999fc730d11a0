/*
 * Stands in for UnityEngine.Time: game time advanced by the frame loop (EngineLoop.Step), scaled by
 * timeScale, and unscaled time; realtimeSinceStartup is the unscaled game time, not the wall clock.
 */
namespace UnityEngine
{
    public static class Time
    {
        public static float time
        {
            get { return (float)EngineLoop._time; }
        }

        public static float unscaledTime
        {
            get { return (float)EngineLoop._unscaledTime; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)EngineLoop._unscaledTime; }
        }

        public static float deltaTime { get; internal set; }

        public static float unscaledDeltaTime { get; internal set; }

        internal static int FrameCount { get; set; }

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;
    }
}

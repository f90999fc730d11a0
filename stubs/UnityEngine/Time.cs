/*
 * Stands in for UnityEngine.Time: game time advanced by the frame loop (EngineLoop.Step), scaled by
 * timeScale, and the unscaled frame time.
 */
namespace UnityEngine
{
    public static class Time
    {
        public static float time
        {
            get { return (float)EngineLoop._time; }
        }

        public static float deltaTime { get; internal set; }

        public static float unscaledDeltaTime { get; internal set; }

        internal static int FrameCount { get; set; }

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;
    }
}

// Stand-in for the Unity engine (UnityEngine): Time, simulated (each frame is 1/60 s, scaled by timeScale).
namespace UnityEngine
{
    public static class Time
    {
        internal static double _time, _unscaledTime;

        public static float time => (float)_time;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }
}

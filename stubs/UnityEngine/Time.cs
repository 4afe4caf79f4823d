// Stand-in for the Unity engine's Time: simulated clock stepped by EngineHost (fixed frame time, scaled by timeScale).
namespace UnityEngine
{
    public static class Time
    {
        internal static float s_time, s_levelLoadTime;
        internal static double s_realtime;

        public static float timeScale = 1f;

        public static float deltaTime { get { return EngineHost.FrameTime * timeScale; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get { return s_time; } }
        public static float timeSinceLevelLoad { get { return s_time - s_levelLoadTime; } }
        public static float realtimeSinceStartup { get { return (float)s_realtime; } }
    }
}

// Stand-in for UnityEngine.Time (Unity engine core): game time that the frame loop advances by 1/60 s
// a frame (not wall time); realtimeSinceStartup keeps running while timeScale is 0.
namespace UnityEngine
{
    public static class Time
    {
        private static bool inFixed;
        private static float _deltaTime;
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static double realtimeSinceStartupAsDouble => realtimeSinceStartup;
        public static float unscaledDeltaTime { get; private set; }
        public static float deltaTime => inFixed ? fixedDeltaTime : _deltaTime;
        public static float smoothDeltaTime => _deltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float fixedTime { get; private set; }
        public static float timeSinceLevelLoad => time - levelLoadTime;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        private static float levelLoadTime;

        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = Engine.FrameTime;
            _deltaTime = Engine.FrameTime * timeScale;
            time += _deltaTime;
            unscaledTime += Engine.FrameTime;
            realtimeSinceStartup += Engine.FrameTime;
        }
        internal static void BeginFixed() { inFixed = true; fixedTime += fixedDeltaTime; }
        internal static void EndFixed() { inFixed = false; }
        internal static void LevelLoaded() { levelLoadTime = time; }
        internal static void Reset()
        {
            frameCount = 0; time = 0; unscaledTime = 0; realtimeSinceStartup = 0; fixedTime = 0;
            _deltaTime = 0; unscaledDeltaTime = 0; levelLoadTime = 0; timeScale = 1f; fixedDeltaTime = 0.02f; inFixed = false;
        }
    }
}

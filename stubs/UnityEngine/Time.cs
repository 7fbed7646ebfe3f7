// Stand-in for the Unity engine: Time, driven only by Engine.Frame (no wall clock).
namespace UnityEngine
{
    public static class Time
    {
        static double _time, _unscaled, _levelLoad;
        public static float time { get { return (float)_time; } }
        internal static double timeAsDouble { get { return _time; } }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get { return (float)_unscaled; } }
        public static float timeSinceLevelLoad { get { return (float)(_time - _levelLoad); } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            // No cap here, unlike Unity, which keeps deltaTime at most Time.maximumDeltaTime.
            deltaTime = dt * timeScale;
            _time += deltaTime;
            _unscaled += dt;
        }
        internal static void LevelLoaded() { _levelLoad = _time; }
        internal static void Reset()
        {
            _time = _unscaled = _levelLoad = 0;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}

// Stand-in for UnityEngine.Time (Unity engine): the clock that the host advances one frame at a time.
namespace UnityEngine
{
    public static class Time
    {
        private static float _deltaTime;
        private static bool _inFixedStep;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime => _inFixedStep ? fixedDeltaTime : _deltaTime;
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Keeps the frame's time during a fixed step, where Unity gives fixedTime.
        /// </summary>
        public static float time { get; private set; }
        public static float fixedTime { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Reads the host's frame clock, not the wall-clock time at the call that Unity gives.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            _deltaTime = Mathf.Min(dt, 0.3333f) * timeScale;
            time += _deltaTime;
        }
        internal static void BeginFixedStep() => _inFixedStep = true;
        internal static void EndFixedStep()
        {
            _inFixedStep = false;
            fixedTime += fixedDeltaTime;
        }
        internal static void ResetClock()
        {
            _deltaTime = unscaledDeltaTime = time = fixedTime = unscaledTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}

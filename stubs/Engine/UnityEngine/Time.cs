// Stand-in for Unity's UnityEngine.Time (engine not available here): simulated time, stepped by Engine.
namespace UnityEngine
{
    public static class Time
    {
        static float savedDelta;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        /// <summary>
        /// Simulated: this is the sum of the stepped frame times, not wall-clock time as in Unity,
        /// so it stays still between frames.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad { get; private set; }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = System.Math.Min(dt, maximumDeltaTime) * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }
        internal static void BeginFixed() { savedDelta = deltaTime; deltaTime = fixedDeltaTime; fixedTime += fixedDeltaTime; }
        internal static void EndFixed() { deltaTime = savedDelta; }
        internal static void OnLevelLoaded() => timeSinceLevelLoad = 0;
        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = timeSinceLevelLoad = 0;
            frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f;
        }
    }
}

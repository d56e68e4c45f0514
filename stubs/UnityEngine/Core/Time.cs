// Stand-in for the Unity engine: Time, on the host's simulated clock (never the wall clock).
namespace UnityEngine
{
    /// <summary>
    /// Moves only when the host calls Advance and the fixed-step calls; inside a fixed step, time
    /// still gives the frame value, unlike Unity, which returns fixedTime there.
    /// </summary>
    public static class Time
    {
        private static float frameDelta;
        private static bool inFixedStep;

        public static float time { get; private set; }

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : frameDelta * timeScale; }
        }

        public static float realtimeSinceStartup { get; private set; }

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float fixedTime { get; private set; }

        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            time = 0f;
            frameDelta = 0f;
            realtimeSinceStartup = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            fixedTime = 0f;
            frameCount = 0;
            inFixedStep = false;
        }

        internal static void Advance(float seconds)
        {
            frameDelta = seconds;
            realtimeSinceStartup += seconds;
            time += seconds * timeScale;
            frameCount++;
        }

        internal static void BeginFixedStep()
        {
            fixedTime += fixedDeltaTime;
            inFixedStep = true;
        }

        internal static void EndFixedStep()
        {
            inFixedStep = false;
        }
    }
}

// Stand-in for Unity's Time: a fixed frame of 1/30 s of real time, scaled by timeScale; realtimeSinceStartup counts frames, not the clock.
namespace UnityEngine
{
    public static class Time
    {
        internal static float realDeltaTime = 1f / 30f;
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float fixedDeltaTime = 1f / 30f;
        public static int frameCount { get; private set; }

        internal static void BeginFrame()
        {
            frameCount++;
            deltaTime = realDeltaTime * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
            realtimeSinceStartup += realDeltaTime;
        }
    }
}

// Stand-in for Unity's UnityEngine.Time: simulated clocks advanced by EngineHost.Step (so runs repeat exactly).
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => Engine.deltaTime;
        public static float realtimeSinceStartup => (float)Engine.realtime;
        public static float timeScale
        {
            get => Engine.timeScale;
            set => Engine.timeScale = value < 0f ? 0f : value;
        }
        public static float fixedDeltaTime { get => Engine.fixedDeltaTime; set => Engine.fixedDeltaTime = value; }
    }
}

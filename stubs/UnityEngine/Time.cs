// Stand-in for UnityEngine.Time (Unity 4): simulated clock driven by EngineHost (1/60 s frames, 0.02 s fixed step).
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; internal set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float timeSinceLevelLoad { get { return (float)EngineHost.levelTime; } }
    }
}

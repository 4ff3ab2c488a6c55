// Stands in for the Unity engine: UnityEngine.Screen (the host's virtual screen).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }
}

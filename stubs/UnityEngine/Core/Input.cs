// Stands in for the Unity engine: UnityEngine.Input. The host has no pointer device, so the pointer stays where it was put.
namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
    }
}

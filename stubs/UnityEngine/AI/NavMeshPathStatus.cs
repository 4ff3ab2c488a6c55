// Stands in for the Unity engine (UnityEngine.AI): whether a computed path reaches its target.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2
    }
}

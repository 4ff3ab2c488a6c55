// Stands in for the Unity engine (UnityEngine.AI): an obstacle that agents would avoid; only its on/off state is kept.
namespace UnityEngine.AI
{
    public class NavMeshObstacle : Behaviour
    {
    }
}

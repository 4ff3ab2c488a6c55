// Stands in for the Unity engine: a condition of an animator controller's transition, as the controller asset describes it;
// here an integer parameter that must equal the threshold.
namespace UnityEngine
{
    public struct AnimatorCondition
    {
        public string parameter;
        public int threshold;
    }
}

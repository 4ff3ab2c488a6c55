// Stands in for the Unity engine: a state of an animator controller as the controller asset describes it: its name, the
// conditions of the transition that leads to it from any state, and the clip (motion) it plays.
namespace UnityEngine
{
    public class AnimatorState
    {
        public string name = string.Empty;
        public AnimatorCondition[] conditions = new AnimatorCondition[0];
        public AnimationClip motion;
    }
}

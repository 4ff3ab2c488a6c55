// Stands in for the Unity engine: an animation clip, known by its name, with its length in seconds and the animation events it sends.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }
}

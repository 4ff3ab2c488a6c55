// Stands in for the Unity engine: an animation clip, a plain data holder known by its name.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
    }
}

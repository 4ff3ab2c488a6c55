// Stands in for the Unity engine: an audio clip, a plain data holder; nothing is played.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}

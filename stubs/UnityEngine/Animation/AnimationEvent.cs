// Stands in for the Unity engine: an animation event, a call a clip makes by name when its playing time passes the event's time.
namespace UnityEngine
{
    public class AnimationEvent
    {
        public string functionName { get; set; } = string.Empty;
        public float time { get; set; }
        public Object objectReferenceParameter { get; set; }
    }
}

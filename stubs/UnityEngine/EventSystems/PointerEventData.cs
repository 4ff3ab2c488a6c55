// Stands in for the Unity engine (UnityEngine.EventSystems): a pointer press, click or drag as the host delivers it.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public Vector2 position;
        public InputButton button;
    }
}

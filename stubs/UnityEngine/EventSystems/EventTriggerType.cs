// Stands in for the Unity engine (UnityEngine.EventSystems): which event an EventTrigger entry answers.
namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4,
        Drag = 5,
        Drop = 6,
        BeginDrag = 13,
        EndDrag = 14,
        Cancel = 16
    }
}

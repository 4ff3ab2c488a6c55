// Stands in for the Unity engine (UnityEngine.EventSystems): a UI event handler; the host calls it to deliver input.
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

// Stands in for the Unity engine (UnityEngine.EventSystems): the data passed to every UI event handler.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }
}

// Stands in for the Unity engine (UnityEngine.EventSystems): the marker of every UI event handler.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}

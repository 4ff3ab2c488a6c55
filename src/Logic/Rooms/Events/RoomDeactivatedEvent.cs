using Core.EventSystem;

namespace Logic.Rooms.Events
{
    /// <summary>
    /// The room the player looked at is no longer the active one.
    /// </summary>
    public class RoomDeactivatedEvent : StaticEvent<RoomDeactivatedEvent.Delegate, string>
    {
        public new delegate void Delegate(string roomName);
    }
}

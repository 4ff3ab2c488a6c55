using System;
using View.Rooms;

namespace Presentation.Providers
{
    /// <summary>
    /// The club's room views by room name, and room activation changes.
    /// </summary>
    public interface IClubInteractionProvider
    {
        event Action<string> onRoomActivatedEvent;
        event Action<string> onRoomDeactivatedEvent;

        /// <summary>
        /// The view of the room with this name, or null when there is none.
        /// </summary>
        IRoomView GetRoom(string roomName);
    }
}

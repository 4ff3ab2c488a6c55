using System;
using Data.Room;

namespace Logic.Rooms
{
    /// <summary>
    /// A room of the club as the scene sets it up: its name, its type and the zones of its queue
    /// places, front place first.
    /// </summary>
    [Serializable]
    public class RoomSetup
    {
        public string name;
        public RoomType roomType;
        public string[] queueZoneNames = new string[0];
    }
}

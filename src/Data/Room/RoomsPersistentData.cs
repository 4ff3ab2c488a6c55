using System.Collections.Generic;

namespace Data.Room
{
    /// <summary>
    /// The rooms' save entry, keyed by room name. A class, so that RoomCapacity sees the room
    /// manager's data rather than a copy.
    /// </summary>
    public class RoomsPersistentData
    {
        public Dictionary<string, RoomData> roomsData;
    }
}

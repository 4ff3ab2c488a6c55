using System;
using Data.Room;

namespace Logic.Rooms
{
    /// <summary>
    /// A room of the club as the scene sets it up: its name, its type and the zones of its queue
    /// places, front place first.
    /// </summary>
    [Serializable]
    public class RoomSetup : IRoomSetupDataInfo
    {
        public string name;
        public RoomType roomType;
        public string[] queueZoneNames = new string[0];

        string IRoomSetupDataInfo.name { get { return name; } }
        RoomType IRoomSetupDataInfo.roomType { get { return roomType; } }
    }
}

using UnityEngine;

namespace View.Rooms
{
    /// <summary>
    /// A room in the scene: the object actors are parented under, its coordinate mapping and its
    /// setup data.
    /// </summary>
    public class RoomConductor
    {
        public GameObject roomObject { get; private set; }
        public RoomCoordinatesMapper coordsMapper { get; private set; }
        public Data.Room.IRoomSetupDataInfo roomSetupDataInfo { get; private set; }

        public RoomConductor(GameObject roomObject, RoomCoordinatesMapper coordsMapper, Data.Room.IRoomSetupDataInfo roomSetupDataInfo)
        {
            this.roomObject = roomObject;
            this.coordsMapper = coordsMapper;
            this.roomSetupDataInfo = roomSetupDataInfo;
        }
    }
}

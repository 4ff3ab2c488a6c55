using UnityEngine;

namespace View.Rooms
{
    /// <summary>
    /// Maps room grid coordinates to the room object's local space: x runs along local X, y along
    /// local Z, one cell is cellSize units and the room floor is at local height zero.
    /// </summary>
    public class RoomCoordinatesMapper
    {
        public readonly float cellSize;

        public RoomCoordinatesMapper(float cellSize)
        {
            this.cellSize = cellSize;
        }

        public Vector3 ConvertPositionFromRoomCooordinates(Data.Room.RoomCoordinates coordinates)
        {
            return new Vector3(coordinates.x * cellSize, 0.0f, coordinates.y * cellSize);
        }

        public Data.Room.RoomCoordinates ConvertPositionToRoomCoordinatesRounded(Vector3 localPosition)
        {
            return new Data.Room.RoomCoordinates { x = Mathf.RoundToInt(localPosition.x / cellSize), y = Mathf.RoundToInt(localPosition.z / cellSize) };
        }
    }
}

using UnityEngine;

namespace View.Rooms
{
    /// <summary>
    /// A room as the character presenter sees it: its conductor, how its actors are shown, and its
    /// named zones.
    /// </summary>
    public interface IRoomView
    {
        RoomConductor roomConductor { get; }
        View.Actors.DisplayMode actorsDisplayMode { get; }

        bool GenerateRandomPointInsideZone(string zoneName, out Vector3 worldPosition);
        bool GenerateRandomPointInsideZone(string zoneName, out Vector3 worldPosition, out Quaternion rotation);
        bool GetZoneCenter(string zoneName, out Vector3 worldPosition);
    }
}

using System;
using UnityEngine;

namespace View.Rooms
{
    /// <summary>
    /// A room object in the scene: the room's setup data, how its actors are shown, and its named
    /// zones (boxes in the room's local space; the zone named CharacterDestination.wholeRoom is
    /// the whole floor when it is not listed).
    /// </summary>
    [DisallowMultipleComponent]
    public class RoomView : MonoBehaviour, IRoomView
    {
        [Serializable]
        public class Zone
        {
            public string name;
            public Vector3 center;
            public Vector3 size = Vector3.one;
            /// <summary>Heading in degrees of a point spawned in the zone; below zero picks one at random.</summary>
            public float heading = -1.0f;
        }

        public float cellSize = 1.0f;
        /// <summary>The floor, in cells from the room origin.</summary>
        public Vector2 floorSize = new Vector2(10.0f, 10.0f);
        public Zone[] zones;

        private RoomConductor conductor;
        private Data.Room.IRoomSetupDataInfo setupDataInfo;

        public RoomConductor roomConductor
        {
            get
            {
                if (conductor == null)
                    conductor = new RoomConductor(gameObject, new RoomCoordinatesMapper(cellSize), setupDataInfo);
                return conductor;
            }
        }

        public View.Actors.DisplayMode actorsDisplayMode { get; set; }

        /// <summary>
        /// Gives the room its setup data; the conductor is made again with it.
        /// </summary>
        public void Init(Data.Room.IRoomSetupDataInfo setupDataInfo)
        {
            this.setupDataInfo = setupDataInfo;
            conductor = null;
        }

        public bool GenerateRandomPointInsideZone(string zoneName, out Vector3 worldPosition)
        {
            Quaternion rotation;
            return GenerateRandomPointInsideZone(zoneName, out worldPosition, out rotation);
        }

        public bool GenerateRandomPointInsideZone(string zoneName, out Vector3 worldPosition, out Quaternion rotation)
        {
            Zone zone = FindZone(zoneName);
            if (zone == null)
            {
                worldPosition = transform.position;
                rotation = transform.rotation;
                return false;
            }

            Vector3 half = zone.size * 0.5f;
            Vector3 local = zone.center + new Vector3(UnityEngine.Random.Range(-half.x, half.x), 0.0f, UnityEngine.Random.Range(-half.z, half.z));
            worldPosition = transform.TransformPoint(local);
            float heading = zone.heading >= 0.0f ? zone.heading : UnityEngine.Random.Range(0.0f, 360.0f);
            rotation = transform.rotation * Quaternion.AngleAxis(heading, Vector3.up);
            return true;
        }

        public bool GetZoneCenter(string zoneName, out Vector3 worldPosition)
        {
            Zone zone = FindZone(zoneName);
            if (zone == null)
            {
                worldPosition = transform.position;
                return false;
            }

            worldPosition = transform.TransformPoint(zone.center);
            return true;
        }

        private Zone FindZone(string zoneName)
        {
            if (zoneName == null)
                return null;

            if (zones != null)
            {
                Zone zone = Array.Find(zones, z => z != null && z.name == zoneName);
                if (zone != null)
                    return zone;
            }

            if (zoneName == Data.Room.CharacterDestination.wholeRoom)
            {
                Vector3 size = new Vector3(floorSize.x * cellSize, 0.0f, floorSize.y * cellSize);
                return new Zone { name = zoneName, center = size * 0.5f, size = size };
            }
            return null;
        }
    }
}

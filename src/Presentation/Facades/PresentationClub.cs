using System;
using System.Collections.Generic;
using Core.EventSystem;
using Logic.Rooms.Events;
using Presentation.Base;
using Presentation.Providers;
using UnityEngine;
using View.Rooms;

namespace Presentation.Facades
{
    /// <summary>
    /// Finds the club's room views by room name and relays room deactivation to the presenters.
    /// </summary>
    [DisallowMultipleComponent]
    public class PresentationClub : BasePresentationFacade, IClubInteractionProvider
    {
        public event Action<string> onRoomActivatedEvent;
        public event Action<string> onRoomDeactivatedEvent;

        /// <summary>
        /// The object whose children are the club's room views.
        /// </summary>
        public Transform roomsRoot;

        private readonly Dictionary<string, IRoomView> rooms = new Dictionary<string, IRoomView>();

        private void Awake()
        {
            StaticEvent<RoomDeactivatedEvent.Delegate, string>.Event += OnRoomDeactivated;
        }

        private void OnDestroy()
        {
            StaticEvent<RoomDeactivatedEvent.Delegate, string>.Event -= OnRoomDeactivated;
        }

        /// <summary>
        /// A room view is known by the name in its setup data; the rooms root is searched again for
        /// a name not seen yet, so rooms built later are found too.
        /// </summary>
        public IRoomView GetRoom(string roomName)
        {
            IRoomView room;
            if (roomName == null)
                return null;
            if (!rooms.TryGetValue(roomName, out room))
            {
                CollectRooms();
                rooms.TryGetValue(roomName, out room);
            }
            return room;
        }

        private void CollectRooms()
        {
            rooms.Clear();
            foreach (MonoBehaviour component in roomsRoot.GetComponentsInChildren<MonoBehaviour>())
            {
                IRoomView room = component as IRoomView;
                if (room != null && room.roomConductor != null && room.roomConductor.roomSetupDataInfo != null)
                    rooms[room.roomConductor.roomSetupDataInfo.name] = room;
            }
        }

        private void OnRoomDeactivated(string roomName)
        {
            if (onRoomDeactivatedEvent != null) onRoomDeactivatedEvent(roomName);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Core.EventSystem;
using Data.Person;
using Data.Room;
using Logic.FacadesBase;
using Logic.Persons;
using Logic.Rooms.Events;
using Logic.Serialization;
using Logic.Shop;
using UnityEngine;

namespace Logic.Rooms
{
    /// <summary>
    /// The club's rooms: their setup from the scene, their saved state under "Rooms" (expand
    /// levels), the style capacity built on it, the queues in front of them and the active room.
    /// </summary>
    [DisallowMultipleComponent]
    public class LogicRoomManager : BaseLogicFacade, IRoomManager, IPersistent, IShopPurchaseProtocol
    {
        [Header("Rooms")]
        public RoomSetup[] rooms = new RoomSetup[0];

        [Header("Visitors settings")]
        [Tooltip("Visitors spawn rate (in seconds) where the person manager sets none.")]
        public float visitorSpawnRate = 2.0f;

        private float visitorSpawnTimer;

        private readonly RoomsPersistentData persistentData = new RoomsPersistentData();
        private RoomCapacity roomCapacity_;

        public RoomCapacity roomCapacity
        {
            get { return roomCapacity_ ?? (roomCapacity_ = new RoomCapacity(gameCore, persistentData)); }
        }

        public IShopPurchaseProtocol purchaseProtocol
        {
            get { return this; }
        }

        /// <summary>
        /// The room the player looks at; null before any is activated.
        /// </summary>
        public string activeRoomName { get; private set; }

        public string GetRoomNameOfType(RoomType roomType)
        {
            var setup = rooms.FirstOrDefault(r => r.roomType == roomType);
            return setup != null ? setup.name : null;
        }

        public int GetRoomExpandStage(string roomName)
        {
            RoomData roomData;
            if (roomName != null && persistentData.roomsData != null && persistentData.roomsData.TryGetValue(roomName, out roomData))
                return roomData.expandLevel;
            return 0;
        }

        public int GetNumberOfPersonsInQueue(string roomName)
        {
            return gameCore.personManager.persons.Values.Count(p => p.roomName == roomName && p.state == PersonState.InQueue);
        }

        public int GetRoomCurrentQueueMaxPlaces(string roomName)
        {
            var setup = GetSetup(roomName);
            return setup != null ? setup.queueZoneNames.Length : 0;
        }

        /// <summary>
        /// The first free place behind the persons already queuing; queued persons walk there.
        /// </summary>
        public bool GetPersonQueueCandidateZoneName(Person person, out string zoneName, out bool run)
        {
            zoneName = null;
            run = false;
            var setup = GetSetup(person.roomName);
            if (setup == null)
                return false;

            int queued = gameCore.personManager.persons.Values.Count(p => p != person && p.roomName == person.roomName && p.state == PersonState.InQueue);
            if (queued >= setup.queueZoneNames.Length)
                return false;

            zoneName = setup.queueZoneNames[queued];
            return true;
        }

        /// <summary>
        /// Makes the room the active one; the room active before is announced as deactivated.
        /// </summary>
        public void ActivateRoom(string roomName)
        {
            if (roomName == activeRoomName)
                return;
            var last = activeRoomName;
            activeRoomName = roomName;
            if (last != null)
                StaticEvent<RoomDeactivatedEvent.Delegate, string>.Send(last);
        }

        /// <summary>
        /// Visitors arrive in the club's queue at the spawn rate (the demo person manager's, else
        /// this one's) while it has a free place (or, with no queue, while the club has room);
        /// otherwise the one arriving is a passer-by who walks past. The
        /// first in a queue enters while its room has room: the club while it holds fewer visitors
        /// than its style capacity, the juice bar while it has a free seat; the others move up.
        /// </summary>
        private void Update()
        {
            if (!gameCore.isGameStarted)
                return;
            var club = GetRoomNameOfType(RoomType.Club);
            var setup = GetSetup(club);
            if (setup == null)
                return;

            var clubPersons = gameCore.personManager.persons.Values.Where(p => p.roomName == club).ToList();
            int queued = clubPersons.Count(p => p.state == PersonState.InQueue);
            int visitors = clubPersons.Count(p => p is PersonVisitor && p.state != PersonState.InQueue && p.isNotLeavingOrDead);
            int capacity = roomCapacity.GetStyleCapacity(club);

            var demoPersons = gameCore.personManager as Persons.Facade.LogicPersonManagerDemo;
            visitorSpawnTimer += Time.deltaTime;
            if (visitorSpawnTimer >= (demoPersons != null ? demoPersons.visitorSpawnRate : visitorSpawnRate))
            {
                visitorSpawnTimer = 0f;
                if (queued < setup.queueZoneNames.Length || (setup.queueZoneNames.Length == 0 && visitors < capacity))
                    gameCore.personManager.CreateVisitor(club, Person.EntranceMode.GoToQueue);
                else
                    gameCore.personManager.CreatePasserby(club, Person.EntranceMode.ImmediateEntrance);
            }

            AdmitFromQueue(setup, visitors < capacity);
            var juiceBar = gameCore.juiceBar;
            var juiceBarSetup = GetSetup(GetRoomNameOfType(RoomType.JuiceBar));
            if (juiceBar != null && juiceBarSetup != null)
                AdmitFromQueue(juiceBarSetup, juiceBar.GetCurrentClientsCount() < juiceBar.GetMaxClientsCount());
        }

        private void AdmitFromQueue(RoomSetup setup, bool hasRoom)
        {
            if (!hasRoom)
                return;
            var queue = gameCore.personManager.persons.Values.Where(p => p.roomName == setup.name && p.state == PersonState.InQueue).OrderBy(p => p.spawnTime).ToList();
            if (queue.Count > 0)
            {
                queue[0].EnterRoom(Person.EntranceMode.ImmediateEntrance);
                for (int i = 1; i < queue.Count; i++)
                    queue[i].MoveInQueue(setup.queueZoneNames[i - 1]);
            }
        }

        private RoomSetup GetSetup(string roomName)
        {
            return rooms.FirstOrDefault(r => r.name == roomName);
        }

        #region IPersistent

        string IPersistent.propertyName
        {
            get { return "Rooms"; }
        }

        Type IPersistent.propertyType
        {
            get { return typeof(RoomsPersistentData); }
        }

        public object Serialize()
        {
            return persistentData;
        }

        /// <summary>
        /// The loaded rooms go into the same data object, which the room capacity reads.
        /// </summary>
        public bool Deserialize(object obj)
        {
            var data = obj as RoomsPersistentData;
            if (data == null)
                return false;
            persistentData.roomsData = data.roomsData;
            return true;
        }

        public void InitDefaultData()
        {
            persistentData.roomsData = new Dictionary<string, RoomData>();
            AddMissingRooms();
        }

        public void OnPreLoad()
        {
        }

        public void OnLoaded(bool success)
        {
            if (!success || persistentData.roomsData == null)
                persistentData.roomsData = new Dictionary<string, RoomData>();
            AddMissingRooms();
        }

        public void OnPostLoad(TimeSpan timePassedSinceSave)
        {
        }

        public void OnLoadSkipped()
        {
        }

        #endregion

        /// <summary>
        /// Every room of the scene gets a saved state, at expand level 0 when it has none yet.
        /// </summary>
        private void AddMissingRooms()
        {
            foreach (var setup in rooms)
            {
                if (!persistentData.roomsData.ContainsKey(setup.name))
                    persistentData.roomsData.Add(setup.name, new RoomData());
            }
        }
    }
}

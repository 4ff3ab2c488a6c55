/*
 * Client who visits an assistant. It spawns in its own zone but shares the visitor despawn, lobby
 * and idle zones. Quit walks the client to the despawn zone and then removes it. Reaching
 * Sentenced sends a dedicated event, every state change schedules a same-frame save, and
 * onPostLoad listeners run after the base restore.
 */
namespace Logic.Persons {
    using System;
    using global::Core.EventSystem;
    using Data.Person;
    using Data.Room;
    using Events;
    using Serialization;

    public class PersonAssistantClient : Person {
        private static readonly string assistantClientSpawnRoomZoneName = "assistantClients_spawn";
        private static readonly string visitorDespawnRoomZoneName = "visitor_despawn";
        private static readonly string visitorLobbyRoomZoneName = "visitor_lobby";
        private static readonly string visitorIdleZoneName = CharacterDestination.wholeRoom;

        private Action<PersonAssistantClient> onPostLoadEvent;

        public PersonAssistantClient(IPersonManager personManager, PersonData personData) : base(personManager, personData) {
        }

        public event Action<PersonAssistantClient> onPostLoad {
            add { this.onPostLoadEvent += value; }
            remove { this.onPostLoadEvent -= value; }
        }

        public override string spawnRoomZoneName {
            get { return assistantClientSpawnRoomZoneName; }
        }

        public override string despawnRoomZoneName {
            get { return visitorDespawnRoomZoneName; }
        }

        public override string lobbyRoomZoneName {
            get { return visitorLobbyRoomZoneName; }
        }

        public override string idleZoneName {
            get { return visitorIdleZoneName; }
        }

        public override void OnStateChanged(PersonState oldState, PersonState newState) {
            UnityEngine.Debug.LogFormat("Assistant client {2} change state from {0} to {1}", oldState, newState, this.name);

            // Only the transition into Sentenced is announced; other states just log and save.
            if (newState == PersonState.Sentenced) {
                StaticEvent<AssistantClientSentencedEvent.Delegate, PersonAssistantClient>.Send(this);
            }
            personManager.gameCore.ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
        }

        public override void Quit() {
            // Uses the default, so the leaving event reports the client as not kicked.
            this.LeaveRoom();
        }

        public override void OnPostLoad(TimeSpan timePassedSinceSave) {
            base.OnPostLoad(timePassedSinceSave);
            // With no listeners, the restore ends after the base logic.
            if (this.onPostLoadEvent == null) {
                return;
            }

            this.onPostLoadEvent(this);
        }
    }
}

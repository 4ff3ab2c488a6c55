/*
 * Assistant character built on the person base. It uses visitor zone names and allows equipment
 * only through its level-up quest. A SelfTrainTimeReduce skill shortens its exercise durations,
 * and StartWork and EndWork switch it between a TaskAssistantWork task and idle. Every state
 * change schedules a same-frame save, and listeners on onPostLoad run after the base restore.
 */
using System;
using System.Linq;
using Data;
using Data.Assistants;
using Data.Person;
using Data.Person.Info;
using Data.Room;
using Logic.Serialization;
using Logic.Estate;
using Logic.Persons.Tasks;
using UnityEngine;

namespace Logic.Persons {
    public class PersonAssistant : Person, IPersonAssistantInfo {
        private static readonly string visitorSpawnRoomZoneName = "visitor_spawn";
        private static readonly string visitorDespawnRoomZoneName = "visitor_despawn";
        private static readonly string visitorLobbyRoomZoneName = "visitor_lobby";
        private static readonly string visitorIdleZoneName = CharacterDestination.wholeRoom;

        private Action<PersonAssistant> onPostLoadEvent;

        public AssistantState assistantState { get { return data.assistantState; } }

        /// <summary>
        /// Hides the base data with an as-cast to PersonAssistantData, so every member here needs
        /// the record to be of that type.
        /// </summary>
        private PersonAssistantData data {
            get { return base.data as PersonAssistantData; }
        }

        public override string spawnRoomZoneName {
            get { return visitorSpawnRoomZoneName; }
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

        public event Action<PersonAssistant> onPostLoad {
            add { onPostLoadEvent += value; }
            remove { onPostLoadEvent -= value; }
        }

        public PersonAssistant(IPersonManager personManager, PersonData personData) : base(personManager, personData) {
        }

        public override bool CanUseEquipment(Equipment equipment, int tier) {
            // Without a level-up quest the assistant cannot use any equipment.
            return data.levelUpQuest != null && data.levelUpQuest.CanUseEquipment(equipment.data.estateType, tier);
        }

        /// <summary>
        /// Only the first skill of that type counts, and effectAmount is a percent cut: 600 s at 25
        /// becomes 450 s. When the skill applies, the reduced duration replaces any customDuration
        /// passed in.
        /// </summary>
        public override bool TryToUseEquipment(Equipment equipment, Exercise exercise, TimeSpan? customDuration = null) {
            
            var skills = data.skills;
            var concreteSkill = skills.FirstOrDefault(s => s.effectType == AssistantSkillType.SelfTrainTimeReduce);
            if (concreteSkill != null) {
                var reducedDuration = TimeSpan.FromSeconds(exercise.duration.TotalSeconds - ((exercise.duration.TotalSeconds * concreteSkill.effectAmount) / 100d));
                return base.TryToUseEquipment(equipment, exercise, reducedDuration);
            }

            return base.TryToUseEquipment(equipment, exercise, customDuration);
        }

        public override void OnStateChanged(PersonState oldState, PersonState newState) {
            Debug.LogFormat("Assistant {2} change state from {0} to {1}", oldState, newState, name);

            // Leaving Idle always deselects the assistant.
            if (newState != PersonState.Idle) {
                personManager.DeselectCharacterIfSelectedRequest(id);
            }
            personManager.gameCore.ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
        }

        public override void OnPostLoad(TimeSpan timePassedSinceSave) {
            base.OnPostLoad(timePassedSinceSave);

            if (onPostLoadEvent != null) {
                onPostLoadEvent(this);
            }
        }

        public void StartWork() {
            SetAssistantState(AssistantState.Work);

            SetTask(new TaskAssistantWork(this));
        }

        /// <summary>
        /// Aborts the work task wherever it sits in the tree, then marks the assistant
        /// ExerciseComplete.
        /// </summary>
        public void EndWork() {
            SetAssistantState(AssistantState.Idle);

            var task = FindTask<TaskAssistantWork>();

            if (task != null) task.Abort();

            personManager.SetCharacterState(this, PersonState.ExerciseComplete);
        }

        public void SetAssistantState(AssistantState state) {
            data.SetAssistantState(state);
        }
    }
}

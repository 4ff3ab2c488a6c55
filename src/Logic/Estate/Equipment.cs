using Data;
using Data.Estate;
using Data.Estate.Info;
using Data.Person;
using Logic.Core;
using Logic.Persons;

namespace Logic.Estate
{
    /// <summary>
    /// A placed piece of equipment: its saved data and its half of the exercise reservation
    /// (pending, working, free again), which the persons' exercise tasks drive.
    /// </summary>
    public class Equipment : IEquipmentInfo
    {
        private readonly IGameCore gameCore;

        public EquipmentData data { get; private set; }

        /// <summary>
        /// The exercise reserved or running on it; null while free.
        /// </summary>
        public Exercise exercise { get; private set; }

        public Equipment(IGameCore gameCore, EquipmentData data)
        {
            this.gameCore = gameCore;
            this.data = data;
        }

        public int id
        {
            get { return data.id; }
        }

        public EstateType estateType
        {
            get { return data.estateType; }
        }

        public string roomName
        {
            get { return data.roomName; }
        }

        public EquipmentState state
        {
            get { return data.state; }
        }

        public bool isOccupied
        {
            get { return data.occupantCharacterId != PersonData.InvalidId; }
        }

        /// <summary>
        /// Free and idle, so a person can reserve it.
        /// </summary>
        public bool isUsable
        {
            get { return data.state == EquipmentState.Idle && !isOccupied; }
        }

        /// <summary>
        /// The player's level has reached the level the estate type needs.
        /// </summary>
        public bool meetsLevelRequirement
        {
            get { return gameCore.playerProfile.level >= data.estateType.levelRequirement; }
        }

        EstateInteractionState IEquipmentInfo.state
        {
            get
            {
                if (!meetsLevelRequirement)
                    return EstateInteractionState.Locked;
                return isUsable ? EstateInteractionState.Available : EstateInteractionState.Busy;
            }
        }

        /// <summary>
        /// Reserves the equipment for the person, who is on the way to it.
        /// </summary>
        public void StartPendingExercise(Person person, Exercise exercise)
        {
            data.state = EquipmentState.WorkPending;
            data.occupantCharacterId = person.id;
            this.exercise = exercise;
        }

        public void SwitchPendingExercise(Exercise exercise)
        {
            if (data.state == EquipmentState.WorkPending)
                this.exercise = exercise;
        }

        /// <summary>
        /// Drops the reservation; abort marks the quiet drop of a stale reservation on load.
        /// </summary>
        public void CancelPendingExercise(Exercise exercise, bool abort)
        {
            if (data.state == EquipmentState.WorkPending)
                Free();
        }

        /// <summary>
        /// The person has arrived (or was restored at it) and works out.
        /// </summary>
        public void StartExercise(Person person, bool restored)
        {
            data.state = EquipmentState.Working;
            data.occupantCharacterId = person.id;
            if (exercise == null)
                exercise = person.workoutExercise;
        }

        public void SwitchExercise(Exercise exercise)
        {
            if (data.state == EquipmentState.Working)
                this.exercise = exercise;
        }

        /// <summary>
        /// The exercise is over (abort: cut short); the equipment is free again.
        /// </summary>
        public void EndExercise(Exercise exercise, bool abort)
        {
            if (data.state == EquipmentState.Working || data.state == EquipmentState.WorkPending)
                Free();
        }

        private void Free()
        {
            data.state = EquipmentState.Idle;
            data.occupantCharacterId = PersonData.InvalidId;
            exercise = null;
        }
    }
}

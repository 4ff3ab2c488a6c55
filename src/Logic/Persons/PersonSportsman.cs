/*
 * Models a sportsman that may use any equipment and can be promoted to another SportsmanType.
 * TryToUseEquipment stores the id of the sport exercise being trained in the save data. When the
 * workout ends normally, EndExercise looks that id up in DataTables and, if its target type
 * differs, changes the type and appearance. It then raises the finishing, type-change and ended
 * events in that order. Selecting a completed sportsman returns it to Idle, and every state change
 * schedules a save.
 */
namespace Logic.Persons
{
    using Data;
    using Data.Estate;
    using Data.Person;
    using Data.Person.Info;
    using Data.Sport;
    using Logic.Estate;
    using Logic.Persons.Events;
    using Logic.Serialization;
    using System;
    using System.Linq;

    public class PersonSportsman : Person, IPersonSportsmanInfo, IPersonInfo
    {
        private static readonly string sportsmanSpawnRoomZoneName = "sportsman_spawn";
        private static readonly string sportsmanDespawnRoomZoneName = "sportsman_despawn";
        private static readonly string sportsmanLobbyRoomZoneName = "sportsman_lobby";
        private static readonly string sportsmanIdleZoneName = "sportsman_idle";

        public PersonSportsman(IPersonManager personManager, PersonSportsmanData personSportData)
         : base(personManager, personSportData)
        {
        }

        public PersonSportsman(IPersonManager personManager, PersonSportsmanData personSportData, Person convertFrom)
         : base(personManager, personSportData, convertFrom)
        {
        }

        public SportsmanType sportsmanType
        {
            get => this.sportsmanData.sportsmanType;
        }

        public int currentSportExerciseId
        {
            get => this.sportsmanData.currentSportExerciseId;
        }

        /// <summary>
        /// While training on a sport exercise found in DataTables, this reports the type that
        /// exercise trains toward. In every other case it reports the current type, so UI can show
        /// the upcoming type before EndExercise applies it.
        /// </summary>
        public SportsmanType currentOrNextSportsmanType
        {
            get
            {
                if (this.isTraining && this.currentSportExerciseId != SportExercise.InvalidId)
                {
                    var sportEx = DataTables.instance.sportExercises.FirstOrDefault(se => se.id == this.currentSportExerciseId);
                    if (sportEx != null)
                    {
                        return sportEx.trainTo;
                    }
                }

                return this.sportsmanType;
            }
        }

        public override string spawnRoomZoneName
        {
            get => sportsmanSpawnRoomZoneName;
        }

        public override string despawnRoomZoneName
        {
            get => sportsmanDespawnRoomZoneName;
        }

        public override string lobbyRoomZoneName
        {
            get => sportsmanLobbyRoomZoneName;
        }

        public override string idleZoneName
        {
            get => sportsmanIdleZoneName;
        }

        public PersonSportsmanData sportsmanData
        {
            get => (PersonSportsmanData)this.data;
        }

        public override bool CanUseEquipment(Equipment equipment, int tier)
        {
            // Sportsmen are not restricted by level requirement or tier.
            return true;
        }

        public override bool EndExercise(bool abort = false, bool skip = false)
        {
            if (this.data.state == PersonState.Workout)
            {
                // The equipment and exercise are captured before the workout fields are reset
                // because the finishing and ended events need them; an unknown equipment id leaves
                // prevEquipment null.
                this.personManager.gameCore.equipmentManager.equipment.TryGetValue(this.data.workoutEquipmentId, out Logic.Estate.Equipment prevEquipment);
                var prevExercise = this.data.workoutExercise;

                // The workout fields are cleared before the state change, so later code sees no
                // running workout.
                this.data.workoutEquipmentId = EquipmentData.InvalidId;
                this.data.workoutExercise = null;
                this.data.exerciseTotalTime = 0.0f;
                this.data.exerciseEndTime = DateTime.MinValue;

                // An aborted workout goes straight to Idle with no events and no promotion.
                if (abort)
                {
                    this.personManager.SetCharacterState(this, PersonState.Idle);
                }
                else
                {
                    this.personManager.SetCharacterState(this, PersonState.ExerciseComplete);

                    var sportTypeChanged = false;
                    if (this.currentSportExerciseId != SportExercise.InvalidId)
                    {
                        var sportEx = DataTables.instance.sportExercises.FirstOrDefault(se => se.id == this.currentSportExerciseId);
                        // Promotion happens only when trainTo differs from the current type; if
                        // the types match, currentSportExerciseId is left as it is.
                        if (sportEx != null && sportEx.trainTo != this.sportsmanType)
                        {
                            this.sportsmanData.sportsmanType = sportEx.trainTo;
                            this.sportsmanData.currentSportExerciseId = SportExercise.InvalidId;
                            this.personManager.UpdateSportsmanAppearance(ref this.data.appearance, this.sportsmanType);
                            sportTypeChanged = true;
                        }
                    }

                    // Listeners get the finishing event before the type and appearance change
                    // events, and the ended event last.
                    CharacterFinishingExerciseEvent.Send(this, prevEquipment, prevExercise, skip);

                    if (sportTypeChanged)
                    {
                        SportsmanTypeChangedEvent.Send(this, this.sportsmanType);
                        CharacterAppearanceChangedEvent.Send(this);
                    }

                    CharacterEndedExerciseEvent.Send(this, prevEquipment, prevExercise, skip);
                }

                // True means a workout was ended; outside Workout nothing changes and false is
                // returned.
                return true;
            }

            return false;
        }

        public override void OnStateChanged(PersonState oldState, PersonState newState)
        {
            // A sportsman arriving idle from Entering has its appearance refreshed to match its
            // stored type.
            if (newState == PersonState.Idle && oldState == PersonState.Entering)
            {
                this.personManager.UpdateSportsmanAppearance(ref this.sportsmanData.appearance, this.sportsmanType);
                CharacterAppearanceChangedEvent.Send(this);
            }

            // Idle is the only state that keeps the sportsman selected.
            if (newState != PersonState.Idle)
            {
                this.personManager.DeselectCharacterIfSelectedRequest(this.id);
            }

            this.personManager.gameCore.ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
        }

        public override bool SelectRequest()
        {
            return this.isSelectable;
        }

        public override void OnSelected()
        {
            base.OnSelected();

            if (this.data.state == PersonState.ExerciseComplete)
            {
                // Selecting a sportsman that has finished an exercise acknowledges it and returns
                // it to Idle.
                this.personManager.SetCharacterState(this, PersonState.Idle);
            }
        }

        public override void Quit()
        {
            this.LeaveRoom();
        }

        public bool TryToUseEquipment(Equipment equipment, Exercise exercise, SportExercise sportExercise, TimeSpan? customDuration = null)
        {
            // A custom duration overrides the sport exercise's own duration when given; null uses
            // sportExercise.duration.
            if (this.TryToUseEquipment(equipment, exercise, customDuration ?? sportExercise.duration))
            {
                // The sport exercise id is recorded only when the equipment was taken, so
                // EndExercise can apply its promotion later.
                this.sportsmanData.currentSportExerciseId = sportExercise.id;

                this.personManager.gameCore.ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
                return true;
            }

            return false;
        }
    }
}

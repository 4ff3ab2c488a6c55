/*
 * Drives a juice-bar customer by tying the person to a juice quest, seating it on usable equipment
 * in its room and turning the quest exercise into a follow-up exercise when it ends or is skipped.
 * SetupJuiceQuest builds the quest object from the saved quest data. It runs on load, unless the
 * juicer is queued, and again on entering the room. State changes steer the flow: Idle looks for a
 * seat, ExerciseComplete quits, and OnPostLoad repeats that choice for a restored save. Quit and
 * the seat search both run later through gameCore.DelayedInvoke.
 */
namespace Logic.Persons
{
    using Data;
    using Data.Person;
    using Data.Person.Info;
    using Data.Quests;
    using Data.Quests.Juicer;
    using Data.Room;
    using Logic.Estate;
    using Logic.Persons.Tasks;
    using Logic.Quests.Juicer;
    using Logic.Serialization;
    using System;
    using System.Linq;
    using UnityEngine;

    public class PersonJuicer : Person, IPersonJuicerInfo, IPersonInfo
    {
        private static readonly string juicerSpawnRoomZoneName = "juicer_spawn";
        private static readonly string juicerDespawnRoomZoneName = "juicer_despawn";
        private static readonly string juicerLobbyRoomZoneName = "juicer_lobby";
        /// <summary>
        /// Unlike the spawn, despawn and lobby zones, the idle zone is the shared whole-room
        /// destination rather than a juicer-specific name.
        /// </summary>
        private static readonly string juicerIdleZoneName = CharacterDestination.wholeRoom;

        public PersonJuicer(IPersonManager personManager, PersonJuicerData personJuicerData)
         : base(personManager, personJuicerData)
        {
            // The quest object is not built here; SetupJuiceQuest fills it on load or room entry,
            // once quest data and the quest system are available.
            this.juiceQuest = null;
        }

        public PersonJuicer(IPersonManager personManager, PersonJuicerData personJuicerData, Person convertFrom)
         : base(personManager, personJuicerData, convertFrom)
        {
            this.juiceQuest = null;
        }

        /// <summary>
        /// Backed by the save data, so it survives reloads; Quit sets it to null, which stops
        /// SetupJuiceQuest from recreating the quest.
        /// </summary>
        public JuiceQuestData juiceQuestData
        {
            get => ((PersonJuicerData)this.data).juiceQuestData;
        }

        public override string spawnRoomZoneName
        {
            get => PersonJuicer.juicerSpawnRoomZoneName;
        }

        public override string despawnRoomZoneName
        {
            get => PersonJuicer.juicerDespawnRoomZoneName;
        }

        public override string lobbyRoomZoneName
        {
            get => PersonJuicer.juicerLobbyRoomZoneName;
        }

        public override string idleZoneName
        {
            get => PersonJuicer.juicerIdleZoneName;
        }

        /// <summary>
        /// Runtime quest object: null before SetupJuiceQuest has run and again after Quit, so
        /// callers here check it before use.
        /// </summary>
        public JuiceQuestLogic juiceQuest { get; protected set; }

        /// <summary>
        /// Swaps the running exercise for the given one, lasting drinkSeconds (2.5 becomes a
        /// 2.5-second TimeSpan). It returns true only when the person is in Workout and has a
        /// TaskExercise; otherwise nothing changes and it returns false.
        /// </summary>
        public bool Drink(Exercise exercise, float drinkSeconds)
        {
            var time = TimeSpan.FromSeconds(drinkSeconds);

            if (this.state == PersonState.Workout)
            {
                var taskExercise = this.FindTask<TaskExercise>();

                if (taskExercise != null)
                {
                    taskExercise.SwitchExercise(exercise, time);
                    return true;
                }
            }

            return false;
        }

        public override void OnLoaded()
        {
            // A queued juicer gets its quest later, when EnterRoom calls SetupJuiceQuest.
            if (this.state != PersonState.InQueue)
            {
                this.SetupJuiceQuest();
            }

            base.OnLoaded();
        }

        public override void EnterRoom(EntranceMode entranceMode)
        {
            base.EnterRoom(entranceMode);
            this.SetupJuiceQuest();
        }

        public override bool SelectRequest()
        {
            // Selecting a juicer that is still walking in only speeds up its TaskGoto for the
            // balance-defined duration; the selection itself succeeds only in Workout or
            // ExerciseComplete.
            if (this.state == PersonState.Entering)
            {
                var taskGoto = this.FindTask<TaskGoto>();
                if (taskGoto != null)
                {
                    taskGoto.ChangeMovementMode(true, DataTables.instance.balanceData.Characters.Movement.temporarySpeedUpDuration);
                }
            }

            return this.state == PersonState.Workout || this.state == PersonState.ExerciseComplete;
        }

        public override void OnSelected()
        {
            base.OnSelected();

            if (this.juiceQuest != null)
            {
                this.juiceQuest.WasSeen();
            }
        }

        public override void OnPostLoad(TimeSpan timePassedSinceSave)
        {
            base.OnPostLoad(timePassedSinceSave);
            // Repeats the Idle and ExerciseComplete reactions of OnStateChanged for the state
            // restored from the save, so a loaded juicer either looks for a seat again or leaves.
            if (this.state == PersonState.Idle)
            {
                this.TryToSitOnStool();
            }
            else if (this.state == PersonState.ExerciseComplete)
            {
                this.Quit();
            }
        }

        public override bool EndExercise(bool abort = false, bool skip = false)
        {
            if (this.data.state == PersonState.Workout)
            {
                // A normal end of the quest exercise does not finish the workout; the follow-up
                // exercise is switched in instead. The method returns false when that switch
                // worked and true when it failed, and base.EndExercise is not called in either
                // case.
                if (!abort && this.juiceQuest != null && this.data.workoutExercise.id == this.juiceQuest.exerciseId)
                {
                    // Drink! Switch to compele exercise.
                    var isExerciseSwitched = this.SwitchToDrinkCompleteExercise();
                    return !isExerciseSwitched;
                }
                else
                {
                    return base.EndExercise(abort, skip);
                }
            }

            // Outside Workout there is no exercise to end.
            return false;
        }

        public override void Quit()
        {
            // Deferred. Inside, the juicer leaves, the quest is removed from juiceQuests, and then
            // both the quest and its saved data are cleared so neither a later load nor a room
            // entry rebuilds it.
            this.personManager.gameCore.DelayedInvoke(
                () =>
                {
                    this.LeaveRoom();
                    this.personManager.gameCore.quests.juiceQuests.RemoveQuest(this.juiceQuest);
                    this.juiceQuest = null;
                    ((PersonJuicerData)this.data).juiceQuestData = null;
                }
            );
        }

        public override bool CanUseEquipment(Equipment equipment, int tier)
        {
            // Only the equipment's level requirement counts; the tier is ignored.
            return equipment.meetsLevelRequirement;
        }

        public override QuestStage? GetQuestStage()
        {
            return this.juiceQuest?.questStage;
        }

        public override bool ClaimQuestRequest()
        {
            if (this.juiceQuest != null)
            {
                // A quest can only be claimed once it is completed; a failed Claim returns false
                // and changes nothing here.
                if (this.juiceQuest.completed)
                {
                    var success = this.juiceQuest.Claim();

                    if (success)
                    {
                        // After a successful claim, any running exercise is skipped, which goes
                        // through PerformSkipExercise below.
                        var taskExercise = this.FindTask<TaskExercise>();
                        if (taskExercise != null)
                        {
                            this.SkipExercise();
                        }

                        this.personManager.gameCore.ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
                        return true;
                    }
                }
            }

            return false;
        }

        public override void OnStateChanged(PersonState oldState, PersonState newState)
        {
            // Idle and ExerciseComplete keep the current selection; every other new state
            // deselects the juicer. A save is scheduled for each change.
            if (newState == PersonState.Idle)
            {
                this.TryToSitOnStool();
            }
            else if (newState == PersonState.ExerciseComplete)
            {
                this.Quit();
            }
            else
            {
                this.personManager.DeselectCharacterIfSelectedRequest(this.id);
            }

            this.personManager.gameCore.ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
        }

        protected override void PerformSkipExercise()
        {
            // Skipping the quest exercise leads into the follow-up exercise, as in EndExercise.
            // The base skip runs only when that switch fails or when any other exercise is
            // running.
            if (this.juiceQuest != null && this.data.workoutExercise.id == this.juiceQuest.exerciseId)
            {
                var isExerciseSwitched = this.SwitchToDrinkCompleteExercise();

                if (!isExerciseSwitched)
                {
                    base.PerformSkipExercise();
                }
            }
            else
            {
                base.PerformSkipExercise();
            }
        }

        private void TryToSitOnStool()
        {
            this.personManager.gameCore.DelayedInvoke(
                () =>
                {
                    // Picks the first equipment in the juicer's own room that is usable and meets
                    // its level requirement, in the enumeration order of the equipment
                    // dictionary's values.
                    Equipment freeStool = this.personManager.gameCore.equipmentManager.equipment.Values.Where(x => x.roomName == this.roomName && x.isUsable && x.meetsLevelRequirement).FirstOrDefault();

                    if (freeStool != null)
                    {
                        // The seat is used with the first exercise listed for its estate type.
                        this.personManager.UseEquipmentRequest(this, freeStool, freeStool.estateType.exercises[0]);
                    }
                    else
                    {
                        Debug.LogWarning("Logic warning: Juicer cannot find usable and free equipment upon reaching room. Will quit now!");
                        // With no seat to take, the juicer leaves instead of staying idle.
                        this.Quit();
                    }
                }
            );
        }

        private void SetupJuiceQuest()
        {
            // Reuses a quest already registered under the juicer id, so loading and entering the
            // room do not create a second quest; a new one is made from the saved data only when
            // none is found.
            if (this.juiceQuest == null && this.juiceQuestData != null && this.personManager.gameCore.quests != null)
            {
                this.juiceQuest = this.personManager.gameCore.quests.juiceQuests.GetQuest(this.juiceQuestData.juicerId);
                if (this.juiceQuest == null)
                {
                    this.juiceQuest = this.personManager.gameCore.quests.juiceQuests.NewQuest(this.juiceQuestData);
                }
            }
        }

        private bool SwitchToDrinkCompleteExercise()
        {
            // The follow-up exercise id comes from the quest and must exist in DataTables. It
            // returns false when that exercise is missing or no TaskExercise is running, and
            // callers then fall back to their default handling.
            if (DataTables.instance.exercises.TryGetValue(this.juiceQuest.exerciseCompleteId, out Exercise exercise))
            {
                var taskExercise = this.FindTask<TaskExercise>();
                if (taskExercise != null)
                {
                    taskExercise.SwitchExercise(exercise, null);
                    return true;
                }
            }

            return false;
        }
    }
}

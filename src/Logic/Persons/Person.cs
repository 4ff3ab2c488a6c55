/*
 * Abstract base for an on-screen character. Its saved state lives in a PersonData record, and its
 * behaviour runs through one root Task that the class starts, updates, aborts and hands over.
 * State changes go through personManager.SetCharacterState, and lifecycle and exercise changes are
 * broadcast as StaticEvent messages. A new person gets an idle task, announces its birth, and then
 * either queues or walks to the lobby. A workout moves Idle → WorkoutPending → Workout →
 * ExerciseComplete, and an aborted workout returns to Idle. OnPostLoad rebuilds a saved state
 * against the current equipment, then advances the tasks by the time spent away.
 */
namespace Logic.Persons {
    using System;
    using System.Diagnostics;
    using global::Core.EventSystem;
    using Data;
    using Data.Estate;
    using Data.Person;
    using Data.Person.Info;
    using Data.Quests;
    using Data.Room;
    using Events;
    using global::Core.Analytics;
    using Logic.Estate;
    using Logic.Persons.Tasks;
    using UnityEngine;
    using Debug = UnityEngine.Debug;

    public abstract class Person : IPersonInfo {
        /// <summary>
        /// GoToQueue tries a queue zone first and falls back to ImmediateEntranceFast when the room
        /// manager offers none. ImmediateEntranceFast becomes the run flag of the lobby TaskGoto in
        /// EnterRoom.
        /// </summary>
        public enum EntranceMode {
            ImmediateEntrance = 0,
            ImmediateEntranceFast = 1,
            GoToQueue = 2,
        }

        public enum IdleType
        {
            Idle = 0,
            IdleWalking,
            IdleInteraction,
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PersonData _data;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IPersonManager _personManager;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IdleType _idleType;
        /// <summary>
        /// Root of this person's task tree. Every task call below goes through it, and null means
        /// no task is active. A new task only becomes the root when this is null; otherwise the
        /// request is handed to the existing root.
        /// </summary>
        protected Task task;

        public PersonData data {
            get => _data;
            private set => _data = value;
        }

        public IPersonManager personManager {
            get => _personManager;
            private set => _personManager = value;
        }

        public int id {
            get { return data.id; }
        }

        public string name {
            get { return data.name; }
        }

        public PersonState state {
            get { return data.state; }
        }

        public int level {
            get { return data.level; }
        }

        public RoomCoordinates position {
            get { return data.position; }
        }

        public float heading {
            get { return data.heading; }
        }

        public PersonAppearance appearance {
            get { return data.appearance; }
        }

        public string roomName {
            get { return data.roomName; }
        }

        public int workoutEquipmentId {
            get { return data.workoutEquipmentId; }
        }

        public Exercise workoutExercise {
            get { return data.workoutExercise; }
        }

        public float exerciseTotalTime {
            get { return data.exerciseTotalTime; }
        }

        public DateTime exerciseEndTime {
            get { return data.exerciseEndTime; }
        }

        public bool isInfiniteExerciseTime {
            // SetExerciseTimes stores DateTime.MaxValue.ToUniversalTime() as the end time for a
            // zero duration, so an infinite exercise is detected by comparing against that same
            // value.
            get { return data.exerciseEndTime == DateTime.MaxValue.ToUniversalTime(); }
        }

        public DateTime spawnTime {
            get { return data.spawnTime; }
        }

        public bool isSelectable {
            get { return data.isSelectable; }
        }

        public bool isTraining {
            get { return data.isTraining; }
        }

        public bool isNotLeavingOrDead {
            get { return data.isNotLeavingOrDead; }
        }

        public IdleType idleType { get => _idleType; set => _idleType = value; }

        public bool canSetTask {
            // True only in Idle or ExerciseComplete, and only if there is no root task or the root
            // allows interruption. TryToUseEquipment and OnSelected check this before replacing
            // work.
            get { return (data.state == PersonState.Idle || data.state == PersonState.ExerciseComplete) && (task == null || task.interruptable); }
        }

        /// <summary>
        /// With an existing root, the new task is passed to that root and its answer is returned.
        /// Otherwise the new task becomes the root only if Start() succeeds, so a failed start
        /// leaves task null and returns false.
        /// </summary>
        public bool SetTask(Task newTask) {
            if (task != null) {
                return task.SetTask(newTask);
            }

            if (newTask.Start()) {
                task = newTask;
            }

            return (task != null);
        }

        /// <summary>
        /// Unlike SetTask, an empty root is filled even if Start() fails, and the Start result is
        /// ignored. With a root present, the task is appended through it. LeaveRoom relies on this
        /// to chain its goto and kill tasks.
        /// </summary>
        public void AddTask(Task newTask) {
            if (task != null) {
                task.AddTask(newTask);
            }
            else {
                task = newTask;
                newTask.Start();
            }
        }

        public void UpdateTask(float dt) {
            if (task != null) {
                task.Update(dt);
            }
        }

        /// <summary>
        /// Restarts the same root task after aborting it rather than replacing it. Selection and
        /// exercise skipping both use this.
        /// </summary>
        public void ResetTasks() {
            if (task != null) {
                task.Abort();
                task.Start();
            }
        }

        public T FindTask<T>(bool recursive = true) where T : Task {
            return (task != null) ? task.FindTask<T>(recursive) : null;
        }

        public Person(IPersonManager personManager, PersonData personData) {
            this.personManager = personManager;
            data = personData;
        }

        /// <summary>
        /// Conversion constructor. It takes over convertFrom's task tree and clears it there, so
        /// destroying the old person will not abort the moved tasks. SetPerson rebinds the tree to
        /// this instance, and the spawn time is reset to now.
        /// </summary>
        public Person(IPersonManager personManager, PersonData personData, Person convertFrom) {
            this.personManager = personManager;
            data = personData;
            data.spawnTime = DateTime.UtcNow;

            this.task = convertFrom.task;
            convertFrom.task = null;
            if (this.task != null) this.task.SetPerson(this);
        }

        /// <summary>
        /// Aborts and drops the task tree before the death event is sent with the id. personManager
        /// is cleared last, so no method that uses it may run after Destroy.
        /// </summary>
        public virtual void Destroy() {
            if (task != null) {
                task.Abort();
                task = null;
            }

            StaticEvent<CharacterDeathEvent.Delegate, int>.Send(id);

            personManager = null;
        }

        /// <summary>
        /// The idle task is set first so a root exists before EnterOrQueue. The later entry or
        /// queue SetTask is then passed to that idle root instead of becoming the root. A null
        /// spawnZoneName falls back to spawnRoomZoneName.
        /// </summary>
        public virtual void OnPostCreate(EntranceMode entranceMode, string spawnZoneName = null) {
            SetTask(new TaskIdle(this, idleZoneName));
            StaticEvent<CharacterBirthEvent.Delegate, Person, bool, CharacterDestination>.Send(this, false, new CharacterDestination(spawnZoneName ?? spawnRoomZoneName));

            EnterOrQueue(entranceMode);
        }

        /// <summary>
        /// Does nothing if the person is already in newRoomName. Otherwise it sets Entering before
        /// switching roomName and sending the transfer event, then enters or queues in the new
        /// room.
        /// </summary>
        public virtual void OnConverted(string newRoomName, EntranceMode entranceMode) {
            if (data.roomName != newRoomName) {
                personManager.SetCharacterState(this, PersonState.Entering);
                data.roomName = newRoomName;
                StaticEvent<CharacterTransferEvent.Delegate, Person, string>.Send(this, newRoomName);

                EnterOrQueue(entranceMode);
            }
        }

        public abstract string spawnRoomZoneName { get; }
        public abstract string despawnRoomZoneName { get; }
        public abstract string lobbyRoomZoneName { get; }
        public abstract string idleZoneName { get; }

        public abstract void OnStateChanged(PersonState oldState, PersonState newState);

        public virtual bool SelectRequest() {
            return isSelectable;
        }

        public virtual void OnSelected() {
            // Selecting a person who can take a task restarts the current task tree.
            if (canSetTask) ResetTasks();
        }

        public virtual void OnDeselected() { }

        /// <summary>
        /// The person is Entering from the start. The deferred TaskDelegate carries the lobby
        /// TaskGoto as a child, and its onActivated callback is what switches the person to Idle
        /// and sends the entered-room event.
        /// </summary>
        public virtual void EnterRoom(EntranceMode entranceMode) {
            personManager.SetCharacterState(this, PersonState.Entering);

            var deferredTask = new TaskDelegate(this, new TaskDelegate.Actions {
                isInterruptable = task => false,
                onActivated = task => {
                    Debug.LogFormat(">>> Activating {0} ({1})", id, data.name);
                    personManager.SetCharacterState(this, PersonState.Idle);
                    StaticEvent<CharacterEnteredRoomEvent.Delegate, Person>.Send(task.person);
                }
            });

            // Runs only for ImmediateEntranceFast and uses the entering priority delta from
            // balance data. The remaining arguments are passed through unchanged.
            deferredTask.AddTask(new TaskGoto(this, new CharacterDestination(lobbyRoomZoneName), entranceMode == EntranceMode.ImmediateEntranceFast, DataTables.instance.balanceData.Characters.Movement.enteringRoomPriorityDelta, -1, 1f, true));

            SetTask(deferredTask);
        }

        /// <summary>
        /// Ignored unless the person is InQueue. Any TaskGoto already in the tree is redirected to
        /// the new queue zone; otherwise a new walking goto is set with the queue priority delta.
        /// </summary>
        public virtual void MoveInQueue(string queueZoneName) {
            if (state != PersonState.InQueue)
                return;

            var destination = new CharacterDestination(queueZoneName);
            var taskGoto = FindTask<TaskGoto>();

            if (taskGoto != null) {
                taskGoto.UpdateDestination(destination, false);
            }
            else {
                SetTask(new TaskGoto(this, destination, false, DataTables.instance.balanceData.Characters.Movement.moveInQueuePriorityDelta, -1, 1f, false));
            }

        }

        public virtual bool KickRequest() {
            return false;
        }

        public virtual bool CanUseEquipment(Equipment equipment, int tier) {
            return false;
        }

        /// <summary>
        /// Returns false silently when canSetTask is false. If canSetTask is true but
        /// CanUseEquipment refuses, the refused event is sent. On success, a person in
        /// ExerciseComplete is first moved to Idle, then the exercise task is set and the person is
        /// deselected.
        /// </summary>
        public virtual bool TryToUseEquipment(Equipment equipment, Exercise exercise, TimeSpan? customDuration = null) {
            if (canSetTask) {
                if (CanUseEquipment(equipment, exercise.tier)) {
                    if (data.state == PersonState.ExerciseComplete) {
                        personManager.SetCharacterState(this, PersonState.Idle);
                    }

                    var taskExercise = new TaskExercise(this, equipment, exercise, customDuration);
                    SetTask(taskExercise);

                    personManager.DeselectCharacterIfSelectedRequest(id);

                    return true;
                }
                else {
                    StaticEvent<CharacterRefusedExerciseEvent.Delegate, Person, Equipment, Exercise>.Send(this, equipment, exercise);
                }
            }

            return false;
        }

        /// <summary>
        /// Only acts from Idle. It records the equipment id and exercise, sets the timing, moves
        /// the person to WorkoutPending and then announces the pending exercise.
        /// </summary>
        public virtual void StartPendingExercise(Equipment equipment, Exercise exercise, TimeSpan duration) {
            if (data.state == PersonState.Idle) {
                data.workoutEquipmentId = equipment.id;
                data.workoutExercise = exercise;

                SetExerciseTimes(duration);
                personManager.SetCharacterState(this, PersonState.WorkoutPending);

                StaticEvent<CharacterStartPendingExerciseEvent.Delegate, Person, Equipment, Exercise>.Send(this, equipment, exercise);
            }
        }

        /// <summary>
        /// Only acts in WorkoutPending. It replaces the exercise and restarts the timing from now
        /// but keeps the same equipment.
        /// </summary>
        public virtual void SwitchPendingExercise(Exercise exercise, TimeSpan duration) {
            if (data.state == PersonState.WorkoutPending) {
                data.workoutExercise = exercise;

                SetExerciseTimes(duration);

                StaticEvent<CharacterSwitchPendingExerciseEvent.Delegate, Person, Exercise>.Send(this, exercise);
            }
        }

        /// <summary>
        /// Workout is accepted as well as WorkoutPending so the restore path in OnPostLoad can call
        /// this with state already Workout. A null duration keeps the stored times. If the
        /// equipment id is not found, nothing changes and no event is sent.
        /// </summary>
        public virtual void StartExercise(bool restored, TimeSpan? duration) {
            if (data.state != PersonState.WorkoutPending && data.state != PersonState.Workout)
                return;
            
            Equipment equipment;
            if (personManager.gameCore.equipmentManager.equipment.TryGetValue(data.workoutEquipmentId, out equipment)) {
                if (duration != null)
                {
                    SetExerciseTimes(duration.Value);
                }

                if (data.state == PersonState.WorkoutPending)
                {
                    personManager.SetCharacterState(this, PersonState.Workout);
                }

                StaticEvent<CharacterStartExerciseEvent.Delegate, Person, bool, Equipment, Exercise, float>.Send(this, restored, equipment, data.workoutExercise, 1.0f);
            }
        }

        /// <summary>
        /// Only acts in Workout and only if the equipment still exists. A null duration leaves the
        /// current end time running.
        /// </summary>
        public virtual void SwitchExercise(Exercise newExercise, TimeSpan? duration) {
            if (data.state != PersonState.Workout)
                return;
            
            Equipment equipment;
            if (personManager.gameCore.equipmentManager.equipment.TryGetValue(data.workoutEquipmentId, out equipment)) {
                data.workoutExercise = newExercise;

                if (duration != null) {
                    SetExerciseTimes(duration.Value);
                }

                StaticEvent<CharacterSwitchExerciseEvent.Delegate, Person, Exercise, float>.Send(this, data.workoutExercise, 1.0f);
            }
        }

        /// <summary>
        /// Only acts in Workout and returns whether it did. The equipment may be null if its id is
        /// gone, and it is still passed to the events. Workout fields are cleared before the state
        /// changes. An abort goes to Idle with no events; otherwise the events run finishing, then
        /// the ExerciseComplete state, then ended.
        /// </summary>
        public virtual bool EndExercise(bool abort = false, bool skip = false) {
            if (data.state == PersonState.Workout) {
                Equipment equipment;
                personManager.gameCore.equipmentManager.equipment.TryGetValue(data.workoutEquipmentId, out equipment);
                var exercise = data.workoutExercise;
                data.workoutEquipmentId = EquipmentData.InvalidId;
                data.workoutExercise = null;
                data.exerciseTotalTime = 0.0f;
                data.exerciseEndTime = DateTime.MinValue;

                if (abort) {
                    personManager.SetCharacterState(this, PersonState.Idle);
                }
                else {
                    StaticEvent<CharacterFinishingExerciseEvent.Delegate, Person, Equipment, Exercise, bool>.Send(this, equipment, exercise, skip);
                    personManager.SetCharacterState(this, PersonState.ExerciseComplete);
                    StaticEvent<CharacterEndedExerciseEvent.Delegate, Person, Equipment, Exercise, bool>.Send(this, equipment, exercise, skip);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Negative durations are ignored. The new duration replaces the remaining time rather than
        /// adding to it: 90 s sets exerciseTotalTime to 90 and the end time to now + 90 s. Zero
        /// makes the exercise infinite.
        /// </summary>
        public virtual void ChangeExerciseDuration(TimeSpan newDuration) {
            if (newDuration < TimeSpan.Zero)
                return;

            if (data.state != PersonState.WorkoutPending && data.state != PersonState.Workout)
                return;

            SetExerciseTimes(newDuration);
        }

        /// <summary>
        /// Only acts in WorkoutPending. The abort flag suppresses only the cancel event; the
        /// workout fields are still cleared and the state still returns to Idle.
        /// </summary>
        public virtual void CancelPendingExercise(bool abort = false) {
            if (data.state != PersonState.WorkoutPending)
                return;
            Equipment equipment;
            personManager.gameCore.equipmentManager.equipment.TryGetValue(data.workoutEquipmentId, out equipment);
            data.workoutEquipmentId = EquipmentData.InvalidId;
            data.workoutExercise = null;
            data.exerciseTotalTime = 0.0f;
            data.exerciseEndTime = DateTime.MinValue;

            personManager.SetCharacterState(this, PersonState.Idle);

            if (!abort) {
                StaticEvent<CharacterCancelPendingExerciseEvent.Delegate, Person, Equipment>.Send(this, equipment);
            }
        }

        public virtual void SkipExercise() {
            if (data.state != PersonState.Workout)
                return;

            // A MinValue end time means no timing is recorded, and an end time at or before now
            // means the exercise has already run out.
            if (data.exerciseEndTime == DateTime.MinValue || data.exerciseEndTime - DateTime.UtcNow <= TimeSpan.Zero)
            {
                // exercise already finished, skipping is impossible
                return;          
            }

            switch (data.workoutExercise.interruptType) {
                case Exercise.InterruptType.Uninterruptable:
                    Debug.LogErrorFormat("Logic error: trying to skip uninterruptible exercise. Person id: {0}, Equipment id: {1}, Exercise id: {2}.", id, data.workoutEquipmentId, data.workoutExercise.id);
                    break;
                case Exercise.InterruptType.ForBucks:
                case Exercise.InterruptType.ForBucksNoFree:
                    // During the running tutorial, paid skips are free.
                    if (personManager.gameCore.quests.tutorial.isRunning) {
                        PerformSkipExercise();
                    }
                    else if(data.exerciseEndTime != DateTime.MaxValue.ToUniversalTime())
                    {
                        // Remaining time is rounded to whole seconds, so an end 12.6 s away prices
                        // as 13. ForBucksNoFree uses the alternative pricing function.
                        var remainingSeconds = Mathf.RoundToInt((float) (data.exerciseEndTime - DateTime.UtcNow).TotalSeconds);
                        var skipCost = data.workoutExercise.interruptType != Exercise.InterruptType.ForBucksNoFree
                            ? DynamicPrice.GetSkipCost(remainingSeconds)
                            : DynamicPrice.GetSkipCostNoFree(remainingSeconds);
                        // A cost of zero or less skips without charging. Otherwise the skip
                        // happens only if the profile manages to spend the bucks, and a failed
                        // payment leaves the exercise running.
                        if (skipCost <= 0 || personManager.gameCore.playerProfile.SpendMoney(new Cost(Cost.CostType.BucksOnly, skipCost), new Analytics.MoneyInfo("Skip", "Exercise"))) {
                            PerformSkipExercise();
                        }
                    }
                    else
                    {
                        // An infinite exercise has no remaining time to price, so it is skipped
                        // for free.
                        Debug.LogErrorFormat("Logic warning: trying to skip infinite exercise for bucks, skipping it for free! Person id: {0}, Equipment id: {1}, Exercise id: {2}.", id, data.workoutEquipmentId, data.workoutExercise.id);
                        PerformSkipExercise();
                    }
                    
                    break;
                case Exercise.InterruptType.ForFree:
                    PerformSkipExercise();
                    break;
            }
        }

        public virtual QuestStage? GetQuestStage() {
            return null;
        }

        public virtual bool ClaimQuestRequest() {
            return false;
        }

        /// <summary>
        /// Gives a loaded person an idle root task, which the restore logic in OnPostLoad then
        /// builds on or passes tasks to.
        /// </summary>
        public virtual void OnLoaded() {
            SetTask(new TaskIdle(this, idleZoneName));
        }

        public virtual void OnPostLoad(TimeSpan timePassedSinceSave) {
            // The birth event is flagged as restored and places the person at the saved position
            // and heading instead of a spawn zone.
            StaticEvent<CharacterBirthEvent.Delegate, Person, bool, CharacterDestination>.Send(this, true, new CharacterDestination(data.position, data.heading));

            switch (data.state) {
                case PersonState.Entering:
                    // A person saved mid-entry starts the lobby walk again in running mode.
                    EnterRoom(EntranceMode.ImmediateEntranceFast);
                    break;
                case PersonState.Idle:
                case PersonState.ExerciseComplete:
                    // nothing to do
                    break;
                case PersonState.WorkoutPending:
                    // A pending exercise with no end time cannot resume, so it is cancelled on the
                    // equipment and then on the person, both as aborts so no cancel event is sent.
                    if (data.exerciseEndTime == DateTime.MinValue) {
                        if (data.workoutEquipmentId != EquipmentData.InvalidId) {
                            Equipment equipment;
                            personManager.gameCore.equipmentManager.equipment.TryGetValue(data.workoutEquipmentId, out equipment);
                            if (equipment != null) {
                                equipment.CancelPendingExercise(data.workoutExercise, true);
                            }
                        }
                        CancelPendingExercise(true);
                    }
                    else {
                        // Fills in a missing total time from the exercise's duration or, without
                        // an exercise, from the remaining seconds with a floor of 1. An end 0.3 s
                        // away therefore gives 1.
                        if (data.exerciseTotalTime == 0.0f) {
                            data.exerciseTotalTime = data.workoutExercise != null ? (float)data.workoutExercise.duration.TotalSeconds : Math.Max(1, (float)(data.exerciseEndTime - DateTime.UtcNow).TotalSeconds);
                        }

                        Equipment equipment;
                        if (data.workoutExercise != null && data.workoutEquipmentId != EquipmentData.InvalidId && personManager.gameCore.equipmentManager.equipment.TryGetValue(data.workoutEquipmentId, out equipment)) {
                            // Resumes only if the equipment is still WorkPending. Any other
                            // equipment state cancels the pending exercise on both sides.
                            if (equipment.data.state == EquipmentState.WorkPending) {
                                SetTask(new TaskExercise(this, equipment));
                            }
                            else {
                                if (data.workoutEquipmentId != EquipmentData.InvalidId) {
                                    Equipment equip;
                                    personManager.gameCore.equipmentManager.equipment.TryGetValue(data.workoutEquipmentId, out equip);
                                    if (equip != null) {
                                        equip.CancelPendingExercise(data.workoutExercise, true);
                                    }
                                }
                                CancelPendingExercise(true);
                            }
                        }
                        else {
                            if (data.workoutEquipmentId != EquipmentData.InvalidId) {
                                Equipment equip;
                                personManager.gameCore.equipmentManager.equipment.TryGetValue(data.workoutEquipmentId, out equip);
                                if (equip != null) {
                                    equip.CancelPendingExercise(data.workoutExercise, true);
                                }
                            }
                            CancelPendingExercise(true);
                        }
                    }
                    break;
                case PersonState.Workout:
                    if (data.exerciseTotalTime == 0.0f) {
                        data.exerciseTotalTime = data.workoutExercise != null ? (float)data.workoutExercise.duration.TotalSeconds : Math.Max(1.0f, ((float)(data.exerciseEndTime - DateTime.UtcNow).TotalSeconds));
                    }

                    Equipment workoutEquipment;
                    // Resuming needs an end time, an exercise, a valid equipment id and existing
                    // equipment. The task is set first, then the equipment restarts in restored
                    // mode, then StartExercise runs with a null duration so the saved end time is
                    // kept.
                    if (data.exerciseEndTime != DateTime.MinValue && data.workoutExercise != null && data.workoutEquipmentId != EquipmentData.InvalidId && personManager.gameCore.equipmentManager.equipment.TryGetValue(data.workoutEquipmentId, out workoutEquipment)) {
                        SetTask(new TaskExercise(this, workoutEquipment));
                        workoutEquipment.StartExercise(this, true);
                        StartExercise(true, null);
                    }
                    else {
                        if (data.workoutEquipmentId != EquipmentData.InvalidId) {
                            Equipment equipment;
                            personManager.gameCore.equipmentManager.equipment.TryGetValue(data.workoutEquipmentId, out equipment);
                            if (equipment != null)
                            {
                                equipment.EndExercise(data.workoutExercise, true);
                            }
                        }
                        // Otherwise the workout is ended on the equipment and on the person as an
                        // abort, which leaves the person Idle with no events.
                        EndExercise(true);
                    }
                    break;
                case PersonState.Leaving:
                    // A person saved while leaving is moved straight to Sentenced without walking
                    // out again.
                    personManager.SetCharacterState(this, PersonState.Sentenced);
                    break;
                case PersonState.Sentenced:
                    // nothing to do
                    break;
                case PersonState.InQueue:
                    // nothing to do
                    break;
            }

            // Advances the rebuilt tasks by the time spent away in one step; two minutes away
            // gives a dt of 120.
            UpdateTask(((float)timePassedSinceSave.TotalSeconds));
        }

        public virtual void Quit() {
        }

        /// <summary>
        /// Marks the person InQueue before setting the goto, so MoveInQueue's state check will
        /// accept later queue moves.
        /// </summary>
        protected virtual void EnterRoomQueue(string roomNameQueueZone, bool run) {
            personManager.SetCharacterState(this, PersonState.InQueue);

            SetTask(new TaskGoto(this, new CharacterDestination(roomNameQueueZone), run, DataTables.instance.balanceData.Characters.Movement.moveInQueuePriorityDelta, -1, 1f, false));
        }

        /// <summary>
        /// The state change and leaving event happen only once. The despawn goto and kill tasks are
        /// appended on every call, and the kill is added after the walk.
        /// </summary>
        protected virtual void LeaveRoom(bool kicked = false) {
            if (state != PersonState.Leaving) {
                personManager.SetCharacterState(this, PersonState.Leaving);
                StaticEvent<CharacterLeavingRoomEvent.Delegate, Person, bool>.Send(this, kicked);
            }

            AddTask(new TaskGoto(this, new CharacterDestination(despawnRoomZoneName), false, DataTables.instance.balanceData.Characters.Movement.leavingRoomPriorityDelta, -1, 1f, true));
            AddTask(new TaskKill(this));
        }

        /// <summary>
        /// Only deselects and restarts the root task. It does not clear any exercise data itself.
        /// </summary>
        protected virtual void PerformSkipExercise() {
            personManager.DeselectCharacterIfSelectedRequest(id);

            ResetTasks();
        }

        /// <summary>
        /// GoToQueue uses a queue only if the room manager returns a candidate zone. Otherwise the
        /// person enters directly, and GoToQueue is mapped to ImmediateEntranceFast.
        /// </summary>
        private void EnterOrQueue(EntranceMode entranceMode) {
            string queueZoneName;
            bool run;
            if (entranceMode == EntranceMode.GoToQueue && personManager.gameCore.roomManager.GetPersonQueueCandidateZoneName(this, out queueZoneName, out run)) {
                EnterRoomQueue(queueZoneName, run);
            }
            else {
                EnterRoom(entranceMode != EntranceMode.GoToQueue ? entranceMode : EntranceMode.ImmediateEntranceFast);
            }
        }

        /// <summary>
        /// A zero duration means infinite: total 0 and end MaxValue in UTC. Otherwise 5 minutes
        /// gives a total of 300 and an end of now + 5 minutes.
        /// </summary>
        private void SetExerciseTimes(TimeSpan duration) {
            data.exerciseTotalTime = (duration != TimeSpan.Zero) ? (float)duration.TotalSeconds : 0.0f;
            data.exerciseEndTime = (duration != TimeSpan.Zero) ? DateTime.UtcNow + duration : DateTime.MaxValue.ToUniversalTime();
        }
    }
}

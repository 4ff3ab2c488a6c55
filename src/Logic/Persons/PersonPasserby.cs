/*
 * Runs a passerby that only crosses the scene. It is created with an idle task and announced with
 * a birth event, then walks straight to the passerby despawn zone and is killed there. State
 * changes are ignored.
 */
namespace Logic.Persons
{
    using Data;
    using Data.Person;
    using Data.Room;
    using Events;
    using Tasks;

    public class PersonPasserby : Person
    {
        public static readonly string passerbySpawnRoomZoneName = "passerby_spawn";
        public static readonly string passerbyDespawnRoomZoneName = "passerby_despawn";

        public PersonPasserby(IPersonManager personManager, PersonData personData)
         : base(personManager, personData)
        {
        }

        public override string spawnRoomZoneName
        {
            get => passerbySpawnRoomZoneName;
        }

        public override string despawnRoomZoneName
        {
            get => passerbyDespawnRoomZoneName;
        }

        public override string lobbyRoomZoneName
        {
            get => string.Empty;
        }

        public override string idleZoneName
        {
            get => string.Empty;
        }

        public override void OnPostCreate(EntranceMode entranceMode, string spawnZoneName)
        {
            // The idle task is set first; EnterRoom then replaces it through SetTask.
            this.SetTask(new TaskIdle(this, this.idleZoneName));

            CharacterBirthEvent.Send(
                this,
                false,
                new CharacterDestination(spawnZoneName ?? this.spawnRoomZoneName)
            );

            this.EnterRoom(entranceMode);
        }

        public override void EnterRoom(EntranceMode entranceMode)
        {
            this.personManager.SetCharacterState(this, PersonState.Entering);

            // Kills the passerby by id when the delegate activates. Under Task.Activate, a task
            // with children forwards activation to its first child, so the delegate's own
            // activation comes only after its goto child has been removed.
            void OnWalkActivated(Task task)
            {
                this.personManager.KillCharacterRequest(this.id);
            }

            var taskDelegate = new TaskDelegate(
                this,
                new TaskDelegate.Actions
                {
                    isInterruptable = (Task task) => true,
                    onActivated = OnWalkActivated,
                }
            );

            // Fast walking is used only for ImmediateEntranceFast; the goto targets the despawn
            // zone directly, with no lobby stop.
            taskDelegate.AddTask(new TaskGoto(this, new CharacterDestination(passerbyDespawnRoomZoneName), entranceMode == EntranceMode.ImmediateEntranceFast, DataTables.instance.balanceData.Characters.Movement.passerbyWalkingPriorityDelta, -1, 1f, true));

            this.SetTask(taskDelegate);
        }

        /// <summary>
        /// Passersby are not deselected and trigger no save when their state changes.
        /// </summary>
        public override void OnStateChanged(PersonState oldState, PersonState newState)
        {
            // Do nothing
        }
    }
}

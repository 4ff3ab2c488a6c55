/*
 * Hosts the game's logic managers on one Unity object and exposes them through a static instance,
 * static getters and the IGameCore, exercise and estate-type interfaces. Awake records the
 * instance, builds the SaveGame from the IPersistent components and fetches the manager
 * components. The static getters read through that instance, and when it is null they log an error
 * and return a fallback. Coroutines requested through IGameCore wait in a queue until
 * GameStartedJob marks the game started, starts them and raises onGameStarted. GameCoreDemo loads
 * a demo save in Start and turns every save request into a no-op.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Logic.Assistants.Facade;
using Data;
using Data.Estate;
using Logic.Facades;
using Logic.Serialization;
using Logic.SportAgency.Facade;
using Logic.Statistics;
using Logic.Quests.DailyBonus;
using Logic.Quests.SportQuest.SportLaneQuest.Facade;

namespace Logic.Core
{
    /// <summary>
    /// Subclasses supply the save behaviour through the four abstract save members, while startup,
    /// the job queue and the static lookups are handled here.
    /// </summary>
    public abstract class GameCoreBase : MonoBehaviour, IGameCore, IExerciseProvider, IEstateTypeProvider
    {
        /// <summary>
        /// Awake sets this field, so if several cores wake, the last one wins, and every static
        /// getter below reads through it.
        /// </summary>
        protected static GameCoreBase instance;        // singleton
        protected SaveGame saveGame;

        // Gameplay hooks
        public PlayerProfile.IPlayerProfileManager playerProfile { get; protected set; }
        public Persons.IPersonManager personManager { get; protected set; }
        public Estate.IEquipmentManager equipmentManager { get; protected set; }
        public Rooms.IRoomManager roomManager { get; protected set; }
        public Shop.IShopManager shopManager { get; protected set; }
        public LogicSportShop sportShop { get; protected set; }
        public LogicSportAgency sportAgency { get; protected set; }
        public LogicSportsmen sportsmen { get; protected set; }
        public LogicAssistants assistants { get; protected set; }
        public Quests.Facade.LogicQuests quests { get; protected set; }
        public JuiceBar.Facade.LogicJuiceBar juiceBar { get; protected set; }
        public SportLaneQuestLogic sportLaneQuest { get; protected set; }
        public SportTimeQuestLogic sportTimeQuest { get; protected set; }
        public SportsmanTrainingLogic sportsmanTraining { get; protected set; }
        public Shop.Facade.LogicShop shop { get; protected set; }
        public Shop.Facade.LogicUltimateShop shopUltimate { get; protected set; }
        public IEstateTypeProvider estateTypeProvider { get { return this; } }
        public IExerciseProvider exerciseProvider { get { return this; } }
        /// <summary>
        /// Both purchase-protocol properties read the room or equipment manager fetched in Awake on
        /// each access, so they need that component to be present.
        /// </summary>
        public Shop.IShopPurchaseProtocol wallFloorShopPurchaseProtocol { get { return this.roomManager.purchaseProtocol; } }
        public Shop.IShopPurchaseProtocol equipmentDecorShopPurchaseProtocol { get { return this.equipmentManager.purchaseProtocol; } }
        public Shop.IShopPurchaseProtocol iapShopPurchaseProtocol { get; protected set; }
        public StatisticsLogic statistics { get; protected set; }

        /// <summary>
        /// Holds coroutines requested before the game is started. The 64 is only the starting
        /// capacity, not a limit, and GameStartedJob flushes and clears the list.
        /// </summary>
        protected List<IEnumerator> pendingJobs = new List<IEnumerator>(64);
        public bool isGameStarted { get; protected set; }

        // save logic head
        public abstract bool isSaveEnabled { get; }
        public event OnSaveGameCreated onSaveGameCreated;
        public abstract void ChangeSaveGameBehaviour(Serialization.SaveGameBehaviour saveGameBehaviour);
        public abstract void ScheduleSave(ScheduledSaveType scheduledSaveType);
        public abstract bool ImmediateSaveTransaction(bool onlyIfSaveQueued, Func<bool> performAction, Action rollbackAction);

        public event OnGameStarted onGameStarted;

        // end of save logic head

        protected GameCoreBase()
        {
        }

        /// <summary>
        /// Runs before Start, so the SaveGame and managers exist by the time the derived Start
        /// loads the save.
        /// </summary>
        protected void Awake()
        {
            instance = this;           // initialize static game access (this is simplest form of singleton)

            // Only components on this same GameObject that implement IPersistent are passed to the
            // SaveGame.
            var persistentComponents = GetComponents<IPersistent>();

            this.saveGame    = new SaveGame(FileSystem.ResourcePaths.Persistent.saveGameFullPath, persistentComponents, this);
            this.playerProfile = this.GetComponent<PlayerProfile.IPlayerProfileManager>();
            this.personManager = this.GetComponent<Persons.IPersonManager>();
            this.equipmentManager = this.GetComponent<Estate.IEquipmentManager>();
            this.roomManager = this.GetComponent<Rooms.IRoomManager>();
        }

        protected void OnDestroy()
        {
        }

        protected void Start()
        {
        }

        /// <summary>
        /// Asks the settings to save once per frame, after all Update calls.
        /// </summary>
        protected void LateUpdate()
        {
            global::Core.Settings.TrySave();
        }

        /// <summary>
        /// Counts equipment of the given subtype. An id of -1 goes straight to the equipment
        /// manager, while any other id must be a key of the estate-type table. For example, an id
        /// of 42 that is missing from the table gives 0 without the manager being asked. This
        /// getter needs the instance to exist.
        /// </summary>
        public static int GetEquipCount(int id, EstateType.Subtype type = EstateType.Subtype.Training)
        {
            if (id == -1)
                return instance.equipmentManager.GetEquipmentsCount(id, type);
            else
            {
                var types = DataTables.instance.estateTypes;

                if (types.ContainsKey(id))
                {
                    return instance.equipmentManager.GetEquipmentsCount(id, type);
                }
                else
                    return 0;
            }
        }

        /// <summary>
        /// Maps the room type to its room name, then asks the room manager for that room's expand
        /// stage.
        /// </summary>
        public static int GetRoomExpandStage(Data.Room.RoomType room)
        {
            if (instance != null)
                return instance.roomManager.GetRoomExpandStage(
                    instance.roomManager.GetRoomNameOfType(room));

            Debug.LogError("GameCore::GetRoomExpandStage called while not initialized");
            return 0;
        }

        /// <summary>
        /// Sums the style points of the Club room and converts that total into a style level
        /// through the room capacity data.
        /// </summary>
        public static int GetRoomStyle()
        {
            if (instance != null)
            {
                var roomCapacity = instance.roomManager.roomCapacity;
                return roomCapacity.GetStyleLevel(
                    roomCapacity.GetTotalStylePoints(
                        instance.roomManager.GetRoomNameOfType(Data.Room.RoomType.Club)));
            }

            Debug.LogError("GameCore::GetRoomStyle called while not initialized");
            return 0;
        }

        /// <summary>
        /// Fallbacks differ between getters: the level, storage and sportsmen getters return 1, the
        /// room getters return 0, and the tree getter returns false.
        /// </summary>
        public static int GetPlayerLevel()
        {
            if (instance != null)
                return instance.playerProfile.level;

            Debug.LogError("GameCore::GetPlayerLevel called while not initialized");
            return 1;
        }

        /// <summary>
        /// Returns 0 while the daily bonus is not yet available at the player's level. Otherwise it
        /// returns currentDay, plus one once the user has accepted it, so currentDay 3 accepted
        /// gives 4. The uninitialized fallback is 1, not 0.
        /// </summary>
        public static int GetDailyBonusDay()
        {
            if (instance != null)
            {
                DailyBonusLogic dailyBonus = instance.quests.dailyBonus;
                if (dailyBonus.IsAvailableByLevel())
                {
                    if (dailyBonus.accepedByUser)
                        return dailyBonus.currentDay + 1;
                    else
                        return dailyBonus.currentDay;
                }
                else
                    return 0;
            }

            Debug.LogError("GameCore::GetDailyBonusDay called while not initialized");
            return 1;
        }

        public static int GetStorageCapacity()
        {
            if (instance != null)
                return instance.playerProfile.storage.capacity;

            Debug.LogError("GameCore::GetStorageCapacity called while not initialized");
            return 1;
        }

        public static int GetSportsmenCapacity()
        {
            if (instance != null)
                return instance.sportsmen.GetSportsmenCapacity(); 

            Debug.LogError("GameCore::GetSportsmenCapacity called while not initialized");
            return 1;
        }

        public static bool GetTreeAvailability(int idx)
        {
            if (instance != null)
                return instance.juiceBar.IsTreeAvailable(idx);

            Debug.LogError("GameCore::GetTreeAvailability called while not initialized");
            return false;
        }

        /// <summary>
        /// Explicit interface implementation, reached through exerciseProvider, that returns null
        /// for an id missing from the exercise table.
        /// </summary>
        Exercise IExerciseProvider.GetExercise(int id)
        {
            Exercise ret;
            return DataTables.instance.exercises.TryGetValue(id, out ret) ? ret : null;
        }

        /// <summary>
        /// Same lookup pattern as the exercise provider, reached through estateTypeProvider, and
        /// returns null for an unknown id.
        /// </summary>
        EstateType IEstateTypeProvider.GetEstateType(int id)
        {
            EstateType ret;
            return DataTables.instance.estateTypes.TryGetValue(id, out ret) ? ret : null;
        }

        /// <summary>
        /// Before the game is started the coroutine is only queued, and GameStartedJob later starts
        /// queued coroutines in the order they were requested.
        /// </summary>
        void IGameCore.StartCoroutine(IEnumerator coroutine)
        {
            if (isGameStarted)
            {
                StartCoroutine(coroutine);
            }
            else
            {
                pendingJobs.Add(coroutine);
            }
        }

        void IGameCore.StopCoroutine(IEnumerator coroutine)
        {
            // A job still queued is dropped from the queue, also when the game counts as started
            // before the queue runs; an already started coroutine is stopped only after start.
            if (isGameStarted)
            {
                StopCoroutine(coroutine);
            }
            pendingJobs.Remove(coroutine);
        }

        /// <summary>
        /// Starts at once even before game start, bypassing the queue, and runs the action one
        /// frame later. A null action is ignored.
        /// </summary>
        void IGameCore.DelayedInvoke(Action action)
        {
            StartCoroutine(DelayedInvokeCoroutine(action));
        }

        /// <summary>
        /// Raises onSaveGameCreated for subclasses, and does nothing when no handler is subscribed.
        /// </summary>
        protected void OnSaveGameCreated()
        {
            if (this.onSaveGameCreated != null)
                this.onSaveGameCreated();
        }

        /// <summary>
        /// Waits one frame, then marks the game started, starts and clears the queued coroutines,
        /// raises onGameStarted with the fresh-install flag and notifies PersistentCore, in that
        /// order.
        /// </summary>
        protected IEnumerator GameStartedJob(bool isFreshInstall)
        {
            yield return null;

            try
            {
                // Set before the flush, so a coroutine requested from a starting job or from a
                // handler starts directly instead of being added to the list being iterated.
                isGameStarted = true;

                foreach (var pendingJob in this.pendingJobs)
                {
                    StartCoroutine(pendingJob);
                }
              

                // Clearing after the loop rather than inside it keeps the foreach from seeing a
                // changed list.
                pendingJobs.Clear();

                if (this.onGameStarted != null)
                    this.onGameStarted(isFreshInstall);

                global::Core.PersistentCore.instance.NotifyGameStarted(isFreshInstall);
            }
            catch (Exception e)
            {
                // The exception is logged and swallowed, and the steps after the throwing one do
                // not run.
                Debug.LogException(e);
            }
        }

        private IEnumerator DelayedInvokeCoroutine(Action action)
        {
            // Yielding null defers the call to the next frame.
            yield return null;
            if (action != null)
                action();
        }
    }

    /// <summary>
    /// Demo variant in which saving is disabled and the game starts from a save loaded in Start.
    /// </summary>
    [AddComponentMenu("Kingdom/Logic/Core/Game Core Demo")]
    public class GameCoreDemo : GameCoreBase
    {
        private static Action s_OnHubNotification;

        public GameCoreDemo()
            : base()
        {
        }

        /// <summary>
        /// Hides the base Start. GameStartedJob is scheduled only on Success or Skipped, so after a
        /// failed load the queued coroutines stay waiting.
        /// </summary>
        protected void Start()
        {
            base.Start();

            Debug.LogFormat("App persistent data path is: '{0}'", Application.persistentDataPath);

            SaveGame.LoadResult loadResult = this.LoadSaveGame();
            if (loadResult == Logic.Serialization.SaveGame.LoadResult.Skipped || loadResult == Logic.Serialization.SaveGame.LoadResult.Success)
            {
                this.StartCoroutine(this.GameStartedJob(false));
            }
        }

        protected void LateUpdate()
        {
            base.LateUpdate();
        }

        /// <summary>
        /// Demo mode reports saving as off, and the save members below do nothing.
        /// </summary>
        public override bool isSaveEnabled { get { return false; } }

        public override void ChangeSaveGameBehaviour(Serialization.SaveGameBehaviour saveGameBehaviour)
        {
        }

        public override void ScheduleSave(ScheduledSaveType scheduledSaveType)
        {
        }

        /// <summary>
        /// Returns false without calling performAction or rollbackAction.
        /// </summary>
        public override bool ImmediateSaveTransaction(bool onlyIfSaveQueued, Func<bool> performAction, Action rollbackAction)
        {
            return false;
        }
        
        /// <summary>
        /// On Success or Skipped this sets isGameStarted at once, a frame before GameStartedJob
        /// flushes the queue. Requests made in between therefore start directly, while earlier
        /// queued coroutines wait for the flush.
        /// </summary>
        private SaveGame.LoadResult LoadSaveGame()
        {
            if (this.saveGame != null)
            {
                // The first argument is true only when the demo level source is FromResource.
                SaveGame.LoadResult r = this.saveGame.Load(global::Core.PersistentCore.demoLevelSource == global::Core.DemoLevelSource.FromResource, true, null);

                switch (r)
                {
                    case SaveGame.LoadResult.Success:
                    {
                        Debug.Log("Demo mode Savegame loading OK.");

                        isGameStarted = true;
                    } break;
                    // A failed load sends an analytics event with the level source and queues a
                    // confirm dialog. The dialog's action switches to the main game with the file
                    // as the level source.
                    case SaveGame.LoadResult.Failed:
                    {
                        Debug.LogError("Demo mode Savegame loading Failed!");
						global::Core.PersistentCore.instance.analytics.GameEvent("DemoMode SaveGame Load Failed", "Source", global::Core.PersistentCore.demoLevelSource.ToString());

                        global::Core.PersistentCore.instance.QueueModalConfirmMessage(
                        Loc.Get("SaveGameLoadingFailedHeader"),
                        Loc.Get("SaveGameLoadingFailedMessage"),
                        () =>
                        {
                            global::Core.PersistentCore.ScheduleGameModeSwitching(global::Core.GameMode.MainGame, global::Core.DemoLevelSource.FromFile);
                        },
                        Loc.Get("idReturn"),
                        null,
                        "Cancel");
                    } break;
                    case SaveGame.LoadResult.Skipped:
                    {
                        Debug.Log("Demo mode Savegame loading skipped.");

                        isGameStarted = true;
                    } break;
                    default:
                        break;
                }

                return r;
            }
            else
            {
                // Without a SaveGame the result is Failed, but no dialog is shown and nothing is
                // logged.
                return SaveGame.LoadResult.Failed;
            }
        }
    }
}

using System;
using System.IO;
using Logic.Assistants.Facade;
using Logic.Facades;
using Logic.Serialization;
using Logic.SportAgency.Facade;
using Logic.Statistics;
using Logic.Quests.SportQuest.SportLaneQuest.Facade;
using UnityEngine;

namespace Logic.Core
{
    /// <summary>
    /// The main game's core: takes the facades from the components of its object, loads the save
    /// file (a fresh install starts from the default data) and writes the saves that are
    /// scheduled, on this frame or soon after, and those of immediate save transactions.
    /// </summary>
    public class GameCoreGame : GameCoreBase
    {
        [Tooltip("Seconds a save asked for with SaveSoon waits, so that a burst of changes is written once.")]
        public float saveSoonDelay = 3f;

        private SaveGameBehaviour saveGameBehaviour = SaveGameBehaviour.Normal;
        private bool saveQueued;
        private float saveTime;

        public GameCoreGame()
            : base()
        {
        }

        protected new void Awake()
        {
            base.Awake();

            this.shopManager = this.GetComponent<Shop.IShopManager>();
            this.sportShop = this.GetComponent<LogicSportShop>();
            this.sportAgency = this.GetComponent<LogicSportAgency>();
            this.sportsmen = this.GetComponent<LogicSportsmen>();
            this.assistants = this.GetComponent<LogicAssistants>();
            this.quests = this.GetComponent<Quests.Facade.LogicQuests>();
            this.juiceBar = this.GetComponent<JuiceBar.Facade.LogicJuiceBar>();
            this.sportLaneQuest = this.GetComponent<SportLaneQuestLogic>();
            this.sportTimeQuest = this.GetComponent<SportTimeQuestLogic>();
            this.sportsmanTraining = this.GetComponent<SportsmanTrainingLogic>();
            this.shop = this.GetComponent<Shop.Facade.LogicShop>();
            this.shopUltimate = this.GetComponent<Shop.Facade.LogicUltimateShop>();
            this.iapShopPurchaseProtocol = this.shop as Shop.IShopPurchaseProtocol;
            this.statistics = new StatisticsLogic();
        }

        protected new void OnDestroy()
        {
            base.OnDestroy();
            this.statistics.OnDestroy();
        }

        /// <summary>
        /// A fresh install (no save file) starts from every component's default data; so does a
        /// save that cannot be read, which the first save then replaces.
        /// </summary>
        protected new void Start()
        {
            base.Start();

            Debug.LogFormat("App persistent data path is: '{0}'", Application.persistentDataPath);

            SaveGame.LoadResult loadResult = this.saveGame.Load(false, true, null);
            switch (loadResult)
            {
                case SaveGame.LoadResult.Success:
                    Debug.Log("Savegame loading OK.");
                    this.StartCoroutine(this.GameStartedJob(false));
                    break;
                case SaveGame.LoadResult.Skipped:
                    Debug.Log("No savegame, the game starts fresh.");
                    this.ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
                    this.StartCoroutine(this.GameStartedJob(true));
                    break;
                default:
                    Debug.LogError("Savegame loading Failed! The game starts fresh.");
                    global::Core.PersistentCore.instance.analytics.GameEvent("SaveGame Load Failed");
                    foreach (var persistent in this.GetComponents<IPersistent>())
                        persistent.InitDefaultData();
                    this.ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
                    this.StartCoroutine(this.GameStartedJob(true));
                    break;
            }
        }

        /// <summary>
        /// Writes the queued save once its time has come.
        /// </summary>
        protected new void LateUpdate()
        {
            base.LateUpdate();

            if (this.saveQueued && Time.realtimeSinceStartup >= this.saveTime)
                this.Save();
        }

        public override bool isSaveEnabled
        {
            get { return this.saveGameBehaviour == SaveGameBehaviour.Normal; }
        }

        /// <summary>
        /// Disabling the saves also drops the save that was queued.
        /// </summary>
        public override void ChangeSaveGameBehaviour(SaveGameBehaviour saveGameBehaviour)
        {
            this.saveGameBehaviour = saveGameBehaviour;
            if (!this.isSaveEnabled)
                this.saveQueued = false;
        }

        /// <summary>
        /// SaveOnThisFrame writes at the end of this frame; SaveSoon after saveSoonDelay seconds,
        /// unless an earlier save is queued already.
        /// </summary>
        public override void ScheduleSave(ScheduledSaveType scheduledSaveType)
        {
            if (!this.isSaveEnabled)
                return;

            float time = Time.realtimeSinceStartup + (scheduledSaveType == ScheduledSaveType.SaveSoon ? this.saveSoonDelay : 0f);
            if (!this.saveQueued || time < this.saveTime)
                this.saveTime = time;
            this.saveQueued = true;
        }

        /// <summary>
        /// Performs the action and writes the save at once. With onlyIfSaveQueued, a successful
        /// action that queued no save needs no write. When the save cannot be written the action is
        /// rolled back. True when the action was performed and kept.
        /// </summary>
        public override bool ImmediateSaveTransaction(bool onlyIfSaveQueued, Func<bool> performAction, Action rollbackAction)
        {
            if (!performAction())
                return false;

            if (onlyIfSaveQueued && !this.saveQueued)
                return true;

            if (this.isSaveEnabled && this.Save())
                return true;

            if (rollbackAction != null)
                rollbackAction();
            return false;
        }

        /// <summary>
        /// The first save written to a new file raises onSaveGameCreated.
        /// </summary>
        private bool Save()
        {
            this.saveQueued = false;
            bool created = !File.Exists(FileSystem.ResourcePaths.Persistent.saveGameFullPath);
            if (!this.saveGame.Save())
                return false;
            if (created)
                this.OnSaveGameCreated();
            return true;
        }
    }
}

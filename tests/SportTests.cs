using System;
using System.IO;
using System.Linq;
using Data;
using Data.Person;
using Data.PlayerProfile;
using Data.Sport;
using Logic.Core;
using Logic.Facades;
using Logic.PlayerProfile;
using Logic.Quests.SportQuest.SportLaneQuest;
using Logic.Quests.SportQuest.SportLaneQuest.Facade;
using Logic.Serialization;
using Presentation.Facades;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using View.Actors;
using View.UI;
using View.UI.Base;
using View.UI.OverheadUI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The sport features in the program's main scene, driven through the views' own handlers.
    /// </summary>
    public class SportTests
    {
        GameObject core;
        GUIRoot gui;

        /// <summary>
        /// The main game as the program starts it, for a player of this level with this money
        /// (saved by a first start and loaded by the second).
        /// </summary>
        void Start(int level, int fitBucks)
        {
            string dataPath = Path.Combine(Path.GetTempPath(), "i7-sport-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
            for (int run = 0; run < 2; run++)
            {
                EngineHost.Reset();
                EngineHost.persistentDataPath = dataPath;
                EngineHost.RegisterScene("MainGame", () => core = Example.Scenes.BuildMainGame());
                Example.Scenes.BuildPersistent(false);
                EngineHost.Run(3, 0.1f);
                if (run == 0)
                {
                    IPersistent profile = core.GetComponent<LogicPlayerProfile>();
                    profile.Deserialize(new PlayerProfilePersistentData { data = new PlayerProfileData { level = level, fitBucks = fitBucks }, storageData = new StorageData() });
                    core.GetComponent<IGameCore>().ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
                    EngineHost.Run(2, 0.1f);
                }
            }
            gui = GUIRoot.instance;
        }

        /// <summary>
        /// The player's click: a button that is not interactable does nothing.
        /// </summary>
        static void Click(Component view, string alias)
        {
            view.GetComponent<UIGenericView>().GetComponent<Button>(alias).OnPointerClick(new PointerEventData());
            EngineHost.Run(2, 0.1f);
        }

        static void Click(SingleActionIcon.Holder icon)
        {
            icon.instance.GetComponentInChildren<Button>().onClick.Invoke();
            EngineHost.Run(2, 0.1f);
        }

        string Dialog()
        {
            return gui.confirmWnd.isVisible ? gui.confirmWnd.genericView.GetComponent<Text>("title").text : null;
        }

        static readonly Core.Analytics.Analytics.MoneyInfo Money = new Core.Analytics.Analytics.MoneyInfo("Test", "Test");

        LogicPlayerProfile profile { get { return core.GetComponent<LogicPlayerProfile>(); } }

        void AddSportsmen(SportsmanType type, int count)
        {
            for (int i = 0; i < count; i++)
                core.GetComponent<LogicSportsmen>().CreateSportsman(type, PersonAppearance.Gender.Male, Money);
            EngineHost.Run(2, 0.1f);
        }

        // Q1: the board's icon opens the locked dialog below the level, the window above it; a
        // lane claimed short of athletes buys the missing ones for bucks after the player agrees;
        // skipping the cooldown without the bucks asks for money; the planks follow the lanes; a
        // last lane whose reward does not fit raises the storage-full warning.
        [Fact]
        public void LaneQuestOpensFromTheBoardIconAndClaimsBuyingMissingSportsmen()
        {
            Start(1, 0);
            var presenter = GameObject.Find("Presentation").GetComponent<SportLaneQuestPresenter>();
            Assert.False(presenter.overheadIcon.icon.visible);
            Click(presenter.overheadIcon);
            Assert.Equal(Loc.Get("laneQuestLockedHeader"), Dialog());
            Assert.False(gui.sportLaneQuest.isVisible);

            var lane = GameObject.Find("GameCore").GetComponent<SportLaneQuestLogic>();
            Start(lane.levelRequired, 1000);
            presenter = GameObject.Find("Presentation").GetComponent<SportLaneQuestPresenter>();
            lane = core.GetComponent<SportLaneQuestLogic>();
            Assert.True(presenter.overheadIcon.icon.visible);
            Click(presenter.overheadIcon);
            Assert.True(gui.sportLaneQuest.isVisible);
            Assert.Equal(LaneQuestState.Tutorial, lane.currentLaneQuest.state);

            // The tutorial offers no purchase of missing athletes: the claim waits for them.
            Click(gui.sportLaneQuest, "btnClaim");
            Assert.Null(Dialog());
            // The tutorial's single lane is the round's last: its reward must fit in the storage.
            AddSportsmen(SportsmanType.Sportsman_0, 1);
            profile.AddResource(ResourceType.Sport_01, profile.storage.capacity - 1, Money);
            Click(gui.sportLaneQuest, "btnClaim");
            Assert.Equal(Loc.Get("storageIsFullHeader"), Dialog());
            Assert.Equal(LaneQuestState.Tutorial, lane.currentLaneQuest.state);
            Click(gui.confirmWnd, "btnCancel");
            ((PlayerProfilePersistentData)profile.Serialize()).storageData.resources.Clear();

            Click(presenter.overheadIcon);
            Click(gui.sportLaneQuest, "btnClaim");
            Assert.Equal(LaneQuestState.WaitForNewQuests, lane.currentLaneQuest.state);
            Assert.Equal(lane.sequenceRewardPlatinum, profile.storage.GetResourcesCount(ResourceType.Platinum));

            int skipCost = lane.GetSkipCooldownCost().value;
            profile.SpendMoney(new Cost(Cost.CostType.BucksOnly, 1000 - skipCost + 1), Money);
            Click(gui.sportLaneQuest, "btnSkipCooldown");
            Assert.Equal(Loc.Get("notEnoughMoneyHeader"), Dialog());
            Assert.Equal(LaneQuestState.WaitForNewQuests, lane.currentLaneQuest.state);
            Click(gui.confirmWnd, "btnConfirm");
            ((PlayerProfilePersistentData)profile.Serialize()).data.fitBucks = skipCost + 100;
            Click(presenter.overheadIcon);
            Click(gui.sportLaneQuest, "btnSkipCooldown");
            Assert.Equal(LaneQuestState.ProgressAccumulation, lane.currentLaneQuest.state);
            Assert.Equal(100, profile.fitBucks);

            // No athletes: every lane is short; the claim asks, and buys them on confirm.
            var quest = lane.currentLaneQuest.GetQuest(0);
            var shortage = quest.GetSporsmenShortage(lane.sportsmen);
            int price = lane.sportsmen.GetSportsmenCost(shortage).value;
            var planks = GameObject.FindGameObjectWithTag("SportLaneQuestBoard").GetComponentsInChildren<View.Actions.LeanTweenTransform>();
            Assert.All(planks, p => Assert.Equal(2, p.currentPhase));
            Click(gui.sportLaneQuest, "btnClaim");
            Assert.Equal(Loc.Get("sportsmenPurchaseHeader"), Dialog());
            Assert.False(quest.claimed);
            Click(gui.confirmWnd, "btnConfirm");
            Assert.True(quest.claimed);
            Assert.Equal(100 - price, profile.fitBucks);
            Assert.Equal(0, planks[0].currentPhase);
            Assert.Equal(2, planks[1].currentPhase);
        }

        // Q3: a click on the sport equipment lists its exercises; with no athlete of the starting
        // rank one is bought, with no resource the shop opens at it and the training window comes
        // back after it, or a unit is bought; the athlete trains and changes rank at the end.
        [Fact]
        public void SportEquipmentClickTrainsASportsmanBuyingWhatIsMissing()
        {
            Start(5, 1000);
            var view = gui.sportsmanTrainingView;
            var equipment = SportEquipment();
            var exercises = core.GetComponent<SportsmanTrainingLogic>().GetExercisesForEquip(equipment.equipmentInfo.estateType.id);
            equipment.OnPointerClick(new PointerEventData());
            EngineHost.Run(2, 0.1f);
            Assert.True(view.isVisible);
            Assert.Equal(exercises.Count, view.exercises.Count);
            var exercise = exercises[0];

            SelectExercise(view, 0);
            Assert.Equal(Loc.Get("sportsmenPurchaseHeader"), Dialog());
            Click(gui.confirmWnd, "btnConfirm");
            int sportsmanPrice = core.GetComponent<LogicSportsmen>().GetSportsmenCost(new[] { new SportsmanCostUnit { sportsmanType = exercise.trainFrom, count = 1 } }).value;
            Assert.Equal(1000 - sportsmanPrice, profile.fitBucks);
            var sportsman = core.GetComponent<IGameCore>().personManager.persons.Values.OfType<Logic.Persons.PersonSportsman>().Single();
            Assert.Equal(exercise.trainFrom, sportsman.sportsmanType);
            Assert.True(gui.confirmWithBucks.isVisible);

            Click(gui.confirmWithBucks, "btnShop");
            Assert.True(gui.shopUltimate.isVisible);
            Assert.False(view.isVisible);
            Click(gui.shopUltimate, "btnClose");
            Assert.True(view.isVisible);

            RunUntil(() => sportsman.state == PersonState.Idle);
            var duration = exercise.duration;
            exercise.duration = TimeSpan.FromSeconds(0.5);
            try
            {
                SelectExercise(view, 0);
                Click(gui.confirmWithBucks, "btnConfirm");
                Assert.Equal(1000 - sportsmanPrice - Cost.RecourcePriceInFitbucks(exercise.needResource), profile.fitBucks);
                Assert.False(view.isVisible);
                Assert.Equal(0, profile.storage.GetResourcesCount(exercise.needResource));
                Assert.Equal(PersonState.WorkoutPending, sportsman.state);

                // An unbound lane board presenter is not told of the finished exercise, so the
                // exercise's end still frees the equipment.
                GameObject.Find("Presentation").GetComponent<SportLaneQuestPresenter>().enabled = false;
                RunUntil(() => sportsman.sportsmanType != exercise.trainFrom);
                Assert.Equal(exercise.trainTo, sportsman.sportsmanType);
                Assert.Equal(Data.Estate.EstateInteractionState.Available, SportEquipment().equipmentInfo.state);
            }
            finally
            {
                exercise.duration = duration;
            }
        }

        // Q2: below the level the agent's icon is hidden and a click tells the level needed; at it,
        // the icon opens the window, the order is claimed once its athletes are there, and the
        // wait for the next order is skipped for bucks.
        [Fact]
        public void TimeQuestIsLockedByLevelThenClaimedAndItsTimerSkipped()
        {
            Start(1, 0);
            var presenter = GameObject.Find("Presentation").GetComponent<SportTimeQuestPresenter>();
            var time = core.GetComponent<SportTimeQuestLogic>();
            Assert.False(presenter.overheadIcon.icon.visible);
            Assert.False(gui.hud.timeQuestsButton.activeSelf);
            Click(presenter.overheadIcon);
            Assert.Equal(Loc.Get("timeQuestLockedHeader"), Dialog());
            Assert.Equal(Loc.Get("timeQuestLockedByLevelMessage", time.levelRequired), gui.confirmWnd.genericView.GetComponent<Text>("message").text);
            Assert.False(gui.sportTimeQuest.isVisible);

            Start(time.levelRequired, 1000);
            presenter = GameObject.Find("Presentation").GetComponent<SportTimeQuestPresenter>();
            time = core.GetComponent<SportTimeQuestLogic>();
            Assert.True(presenter.overheadIcon.icon.visible);
            Assert.True(gui.hud.timeQuestsButton.activeSelf);
            gui.hud.timeQuestsButton.GetComponent<Button>().onClick.Invoke();
            Assert.True(gui.sportTimeQuest.isVisible);
            var window = gui.sportTimeQuest.genericView;
            var quest = time.quest;
            Assert.False(window.GetTransform("btnClaim").gameObject.activeSelf);

            AddSportsmen(quest.sportsmen.sportsmanType, quest.sportsmen.count);
            Assert.True(window.GetTransform("btnClaim").gameObject.activeSelf);
            Click(gui.sportTimeQuest, "btnClaim");
            Assert.Equal(quest.rewardCoins, profile.coins);
            Assert.Equal(0, core.GetComponent<LogicSportsmen>().GetAvailableSportsmanCount(quest.sportsmen.sportsmanType));
            Assert.True(time.quest.isWaiting);
            Assert.True(window.GetTransform("timer").gameObject.activeSelf);

            Click(gui.sportTimeQuest, "btnSkip");
            Assert.False(time.quest.isWaiting);
            Assert.True(profile.fitBucks < 1000);
            Assert.False(window.GetTransform("timer").gameObject.activeSelf);
        }

        // Q4: a bought training resource that does not fit in the full storage raises the
        // storage-full warning through the relay, whose confirm opens the shop.
        [Fact]
        public void FullStorageWarningComesFromTheTrainingOffer()
        {
            Start(5, 1000);
            var equipment = SportEquipment();
            var exercise = core.GetComponent<SportsmanTrainingLogic>().GetExercisesForEquip(equipment.equipmentInfo.estateType.id)[0];
            AddSportsmen(exercise.trainFrom, 1);
            profile.AddResource(ResourceType.Platinum, profile.storage.capacity, Money);
            equipment.OnPointerClick(new PointerEventData());
            EngineHost.Run(2, 0.1f);
            SelectExercise(gui.sportsmanTrainingView, 0);
            Assert.True(gui.confirmWithBucks.isVisible);

            Assert.Equal(exercise.needResource, gui.confirmWithBucks.costView[0].resourceType);
            Click(gui.confirmWithBucks, "btnConfirm");
            Assert.Equal(Loc.Get("storageIsFullHeader"), Dialog());
            Assert.Equal(0, profile.storage.GetResourcesCount(exercise.needResource));
            Click(gui.confirmWnd, "btnConfirm");
            Assert.True(gui.shopUltimate.isVisible);
        }

        static EquipmentActor SportEquipment()
        {
            return GameObject.Find("Rooms").GetComponentsInChildren<EquipmentActor>()
                .Single(a => a.equipmentInfo != null && a.equipmentInfo.estateType.itemType == Data.Estate.EstateType.Subtype.Sport);
        }

        static void SelectExercise(SportsmanTrainingView view, int index)
        {
            view.exercises[index].GetComponentInChildren<Button>().onClick.Invoke();
            EngineHost.Run(2, 0.1f);
        }

        /// <summary>
        /// Frames in real time (exercises end by the clock), for at most 20 seconds.
        /// </summary>
        static void RunUntil(Func<bool> done)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!done() && clock.Elapsed.TotalSeconds < 20)
            {
                EngineHost.Step(0.1f);
                System.Threading.Thread.Sleep(5);
            }
            Assert.True(done());
        }
    }
}

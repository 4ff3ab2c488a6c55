/*
 * Tests the game logic's feature facades: assistants, visitor quests, the sport lane and time
 * quests, and sportsman training. They run on a core object built by hand on the engine host. Each
 * test starts a fresh game and then pushes state into components through the persistence cycle
 * (pre-load, deserialize, loaded) rather than by setting fields, so components take the data as
 * they would from a save. Helpers set the player profile, place equipment in the club and hire one
 * assistant paid exactly in coins. Tests then call facade methods and check the resulting person
 * data, the profile's wallet and the quest state. One test saves and restarts in the same folder
 * to check that state is restored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core;
using Core.EventSystem;
using Data;
using Data.Estate;
using Data.Person;
using Data.PlayerProfile;
using Data.Room;
using Data.Quests;
using Data.Quests.Visitor;
using Data.Sport;
using Logic;
using Logic.Assistants.Facade;
using Logic.Core;
using Logic.Estate;
using Logic.Facades;
using Logic.Persons;
using Logic.Persons.Events;
using Logic.Persons.Facade;
using Logic.PlayerProfile;
using Logic.Quests.Facade;
using Logic.Quests.SportQuest.SportLaneQuest;
using Logic.Quests.SportQuest.SportLaneQuest.Facade;
using Logic.Rooms;
using Logic.Serialization;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LogicFeaturesTests
    {
        /// <summary>
        /// Room names shared by the room setup and by the equipment and person records, which refer
        /// to rooms by name, so both must use these constants.
        /// </summary>
        const string Club = "Club";
        const string SportClub = "SportClub";

        // The main game's core object with the feature facades, started fresh in a new folder.
        static GameObject StartGame(bool withSportClub = true, string dataPath = null)
        {
            // Each call picks a new Guid-named folder under the temp path unless a folder is
            // passed in, so one test's save is not loaded by another; the reload test passes the
            // previous folder on purpose.
            EngineHost.Reset();
            EngineHost.persistentDataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "h6-features-" + Guid.NewGuid().ToString("N"));
            new GameObject("PersistentCore").AddComponent<PersistentCore>();
            var go = new GameObject("Core");
            // Components are added while the object is inactive, so Unity runs none of their
            // start-up hooks until every component and the rooms array are in place; activating it
            // below starts them all together.
            go.SetActive(false);
            go.AddComponent<LogicPlayerProfile>();
            go.AddComponent<LogicEquipmentManager>();
            var rooms = go.AddComponent<LogicRoomManager>();
            // Passing false leaves only the club, which the lock test uses to keep the sport
            // features behind their dependency.
            rooms.rooms = withSportClub
                ? new[] { new RoomSetup { name = Club, roomType = RoomType.Club }, new RoomSetup { name = SportClub, roomType = RoomType.SportClub } }
                : new[] { new RoomSetup { name = Club, roomType = RoomType.Club } };
            go.AddComponent<LogicPersonManagerGame>();
            go.AddComponent<LogicAssistants>();
            go.AddComponent<HireAssistantsLogic>();
            go.AddComponent<AssistantDetailsLogic>();
            go.AddComponent<LogicQuests>();
            go.AddComponent<LogicSportsmen>();
            go.AddComponent<SportLaneQuestLogic>();
            go.AddComponent<SportTimeQuestLogic>();
            go.AddComponent<SportsmanTrainingLogic>();
            go.AddComponent<GameCoreGame>();
            go.SetActive(true);
            // Two frames are stepped before the test checks that the core reports the game as
            // started.
            EngineHost.Step(0.1f);
            EngineHost.Step(0.1f);
            Assert.True(go.GetComponent<IGameCore>().isGameStarted);
            return go;
        }

        /// <summary>
        /// Runs the same three steps a save load goes through, and fails the test if Deserialize
        /// returns false; tests use it to inject state into any IPersistent component.
        /// </summary>
        static void Load(IPersistent persistent, object data)
        {
            persistent.OnPreLoad();
            Assert.True(persistent.Deserialize(data));
            persistent.OnLoaded(true);
        }

        /// <summary>
        /// Replaces the whole profile with the given level and wallet and a new StorageData, so any
        /// resources stored earlier are gone afterwards.
        /// </summary>
        static void SetProfile(GameObject core, int level, int coins, int fitBucks)
        {
            Load(core.GetComponent<LogicPlayerProfile>(), new PlayerProfilePersistentData
            {
                data = new PlayerProfileData { level = level, coins = coins, fitBucks = fitBucks },
                storageData = new StorageData()
            });
        }

        /// <summary>
        /// Equipment ids are 1-based by argument position and all sit in the club, so the first
        /// type passed gets id 1; the offline-earnings test relies on this when it calls
        /// TryStartWork(id, 1).
        /// </summary>
        static void SetEquipment(GameObject core, params EstateType[] types)
        {
            Load(core.GetComponent<LogicEquipmentManager>(), new EquipmentPersistentData
            {
                equipmentData = types.Select((t, i) => new EquipmentData { id = i + 1, roomName = Club, estateType = t }).ToList()
            });
        }

        /// <summary>
        /// Hires with the first coins-only offer after setting coins to exactly its cost; Single()
        /// fails unless exactly one assistant exists, so this helper works only once per game.
        /// </summary>
        static int Hire(GameObject core)
        {
            var info = DataTables.instance.assistentHireInfos.First(i => i.hireCost.type == Cost.CostType.CoinsOnly);
            SetProfile(core, 1, info.hireCost.value, 0);
            Assert.True(core.GetComponent<HireAssistantsLogic>().Hire(info));
            return core.GetComponent<LogicAssistants>().GetAssistants().Single().id;
        }

        // A1: a hire spends the cost through the player profile and creates an idle level-1
        // assistant with the offer's skills; without the money nobody is hired.
        [Fact]
        public void HireSpendsTheCostAndIsRefusedWithoutMoney()
        {
            var core = StartGame();
            var hire = core.GetComponent<HireAssistantsLogic>();
            var info = hire.GetHireList().First(i => i.hireCost.type == Cost.CostType.CoinsOnly);

            // One coin short of the cost: the hire must be refused and no assistant created.
            SetProfile(core, 1, info.hireCost.value - 1, 0);
            Assert.False(hire.Hire(info));
            Assert.Empty(core.GetComponent<LogicAssistants>().GetAssistants());

            // Exactly the cost: the hire succeeds and leaves the wallet at zero.
            SetProfile(core, 1, info.hireCost.value, 0);
            Assert.True(hire.Hire(info));
            var data = core.GetComponent<LogicAssistants>().GetAssistants().Single().data as PersonAssistantData;
            Assert.Equal(0, core.GetComponent<IGameCore>().playerProfile.coins);
            Assert.Equal(AssistantState.Idle, data.assistantState);
            Assert.Equal(1, data.level);
            // Both skill lists are sorted before comparing, so only the set of effect types is
            // checked, not their order.
            Assert.Equal(info.mySkillTypes.OrderBy(t => t), data.skills.Select(s => s.effectType).OrderBy(t => t));
        }

        // A2/A4: through the details window's logic, level-up needs a training quest that is
        // completed; then the level rises, experience resets and the quest is removed.
        [Fact]
        public void LevelUpNeedsACompletedTrainingQuest()
        {
            var core = StartGame();
            SetEquipment(core, DataTables.instance.estateTypes[1], DataTables.instance.estateTypes[2]);
            int id = Hire(core);
            var details = core.GetComponent<AssistantDetailsLogic>();

            // Without a training quest, level-up is refused.
            Assert.False(details.TryLevelUp(id));
            // Training puts the assistant in WorkoutIdle with a quest whose objective count comes
            // from level 1's level-up data.
            Assert.True(details.TryTrainAssistant(id));
            var data = details.GetAssistantById(id);
            Assert.Equal(AssistantState.WorkoutIdle, data.assistantState);
            Assert.Equal(DataTables.instance.assistantLevelUpDatas.First(l => l.level == 1).maxObjectivesToLevelUp, data.levelUpQuest.objectivesCount);
            Assert.True(details.IsAssistantHasOngoingQuest(id));
            Assert.False(details.TryLevelUp(id));

            // Each objective gets its remaining steps, goal minus done, so a goal of 5 with 0 done
            // is completed by 5 steps.
            foreach (var objective in data.levelUpQuest.objectives)
                objective.CompleteSteps(objective.iterationsGoal - objective.iterationsDone);
            Assert.False(details.IsAssistantHasOngoingQuest(id));
            Assert.True(details.TryLevelUp(id));
            Assert.Equal(2, data.level);
            Assert.Equal(0, data.experience);
            Assert.Equal(AssistantState.Idle, data.assistantState);
            // Visitor quests are looked up by person id, so this checks that the assistant's
            // training quest is gone after levelling up.
            Assert.Null(core.GetComponent<LogicQuests>().visitorQuests.GetVisitorQuest(id));
        }

        // A4 and A5's restore: the training quest, with its progress, is saved by the quests and
        // comes back with the assistant after a reload.
        [Fact]
        public void TrainingQuestComesBackWithTheAssistantAfterAReload()
        {
            var core = StartGame();
            SetEquipment(core, DataTables.instance.estateTypes[1], DataTables.instance.estateTypes[2]);
            int id = Hire(core);
            Assert.True(core.GetComponent<AssistantDetailsLogic>().TryTrainAssistant(id));
            var quest = core.GetComponent<LogicAssistants>().GetAssistantData(id).levelUpQuest;
            // One step of progress makes the saved quest distinguishable from a freshly created
            // one.
            quest.objectives[0].CompleteSteps(1);
            var saved = quest.objectives.Select(o => o.progress).ToList();
            // The save is scheduled for this frame, and the single step that follows writes it.
            core.GetComponent<IGameCore>().ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
            EngineHost.Step(0.1f);

            // Restarting with the same data path makes the new game load the save just written.
            core = StartGame(dataPath: EngineHost.persistentDataPath);
            var data = core.GetComponent<LogicAssistants>().GetAssistantData(id);
            Assert.Equal(AssistantState.WorkoutIdle, data.assistantState);
            // Assert.Same checks that the assistant's quest and the one held by the visitor quests
            // are one object.
            Assert.Same(core.GetComponent<LogicQuests>().visitorQuests.GetVisitorQuest(id), data.levelUpQuest);
            Assert.Equal(saved, data.levelUpQuest.objectives.Select(o => o.progress));
            Assert.True(core.GetComponent<AssistantDetailsLogic>().IsAssistantHasOngoingQuest(id));
        }

        // A5 with A3's cap: the time away is spent on the club's training equipment (a
        // zero-length exercise earns nothing and ends the loop), coins stop at the level's
        // maxCoins with WorkMax, and a WorkMax reward can be collected.
        [Fact]
        public void OfflineEarningsStopAtTheCapAndCanBeCollectedAtWorkMax()
        {
            var core = StartGame();
            var instant = new EstateType
            {
                id = 990, itemType = EstateType.Subtype.Training,
                exercises = new[] { new Exercise { id = 990, duration = TimeSpan.Zero, profits = new ExerciseProfits { coins = 50 } } }
            };
            // The zero-length type is passed first, so it gets equipment id 1, the one the
            // assistant is sent to work on.
            SetEquipment(core, instant, DataTables.instance.estateTypes[1]);
            int id = Hire(core);
            var assistants = core.GetComponent<LogicAssistants>();
            Assert.True(assistants.TryStartWork(id, 1));
            var data = assistants.GetAssistantData(id);
            Assert.Equal(AssistantState.Work, data.assistantState);

            // The assistant's data is handed to CollectOfflineWorkReward before OnPostLoad reports
            // ten hours away; the test then expects coins clamped to level 1's maxCoins.
            assistants.CollectOfflineWorkReward(new List<PersonData> { data });
            ((IPersistent) assistants).OnPostLoad(TimeSpan.FromHours(10));
            int maxCoins = DataTables.instance.assistantLevelUpDatas.First(l => l.level == 1).maxCoins;
            Assert.Equal(maxCoins, data.workData.rewardCoins);
            Assert.True(data.workData.rewardExperience > 0);
            Assert.Equal(AssistantState.WorkMax, data.assistantState);

            // The collected experience is expected to be capped at what the next level needs, e.g.
            // a reward of 80 with 60 needed leaves 60.
            int experience = Math.Min(data.workData.rewardExperience, assistants.GetLevelUpExp(id));
            Assert.True(core.GetComponent<AssistantDetailsLogic>().TryCollectReward(id));
            // The hire left the wallet at zero, so after collecting it holds exactly the capped
            // reward.
            Assert.Equal(maxCoins, core.GetComponent<IGameCore>().playerProfile.coins);
            Assert.Equal(experience, data.experience);
            Assert.Null(data.workData);
            Assert.Equal(AssistantState.Idle, data.assistantState);
        }

        // Q1: a lane short of athletes is claimed only when the missing ones are paid for; the
        // last lane pays the platinum reward and the board waits for new lanes.
        [Fact]
        public void LaneClaimShortOfSportsmenChargesTheShortageOrClaimsNothing()
        {
            var core = StartGame();
            var lane = core.GetComponent<SportLaneQuestLogic>();
            // A single lane whose quest needs two Sportsman_0 is loaded, with accumulation ending
            // an hour from now.
            Load(lane, new LaneQuestLogic.State
            {
                state = LaneQuestState.ProgressAccumulation,
                stateEndTime = DateTime.UtcNow.AddHours(1),
                quests = new List<SingleSportLaneQuest.State>
                {
                    new SingleSportLaneQuest.State
                    {
                        questTypeId = "lane",
                        sportsmen = new[] { new SportsmanCostUnit { sportsmanType = SportsmanType.Sportsman_0, count = 2 } }
                    }
                }
            });
            var quest = lane.currentLaneQuest.GetQuest(0);
            var shortage = quest.GetSporsmenShortage(lane.sportsmen);
            // The assertion expects both required athletes to be missing.
            Assert.Equal(2, lane.GetSportsmenShortage(quest));
            // The shortage is priced in fitBucks through the sportsmen's cost, and the test stocks
            // the wallet relative to that price.
            int price = lane.sportsmen.GetSportsmenCost(shortage).value;

            // The wallet is one fitBuck short of the price: the claim must leave the quest
            // unclaimed and the wallet untouched.
            SetProfile(core, lane.levelRequired, 0, price - 1);
            Assert.True(lane.canUseMyFeature);
            lane.Claim(0, shortage);
            Assert.False(quest.claimed);
            Assert.Equal(price - 1, lane.playerProfile.fitBucks);

            // With exactly the price, the claim succeeds and spends all of it. Because this is the
            // only lane, the sequence ends and the state moves to waiting for new quests.
            SetProfile(core, lane.levelRequired, 0, price);
            lane.Claim(0, shortage);
            Assert.True(quest.claimed);
            Assert.Equal(0, lane.playerProfile.fitBucks);
            Assert.Equal(LaneQuestState.WaitForNewQuests, lane.currentLaneQuest.state);
            Assert.False(lane.currentLaneQuest.isLastProgressAccumulationFailed);
            // SetProfile emptied storage, so the platinum count equals the sequence reward
            // exactly.
            Assert.Equal(lane.sequenceRewardPlatinum, lane.playerProfile.storage.GetResourcesCount(ResourceType.Platinum));
            Assert.Equal(lane.sequenceRewardPlatinum, lane.sequenceReward.resources[ResourceType.Platinum]);
        }

        // Q2 (and Q1's lock): without a sport club the features are locked by their dependency,
        // then by the player's level, which the result carries.
        [Fact]
        public void SportFeaturesAreLockedByTheSportClubThenByLevel()
        {
            // Without a sport club, the time quest is DependencyLocked even at level 50, far above
            // the level check.
            var core = StartGame(withSportClub: false);
            var timeQuest = core.GetComponent<SportTimeQuestLogic>();
            var lane = core.GetComponent<SportLaneQuestLogic>();
            SetProfile(core, 50, 0, 0);
            Assert.Equal(CanUseFeatureResult.ResultType.DependencyLocked, timeQuest.canUseMyFeature.type);
            Assert.False(lane.canUseMyFeature);

            // The rooms array is replaced on the live room manager; the feature checks that follow
            // are expected to see the sport club.
            core.GetComponent<LogicRoomManager>().rooms = new[]
            {
                new RoomSetup { name = Club, roomType = RoomType.Club }, new RoomSetup { name = SportClub, roomType = RoomType.SportClub }
            };
            // One level below the requirement, the result's type becomes LockedNeededLevel and it
            // carries the required level.
            SetProfile(core, timeQuest.levelRequired - 1, 0, 0);
            var locked = timeQuest.canUseMyFeature;
            Assert.Equal(CanUseFeatureResult.ResultType.LockedNeededLevel, locked.type);
            Assert.Equal(timeQuest.levelRequired, locked.level);
            Assert.False(locked.canUse);

            SetProfile(core, timeQuest.levelRequired, 0, 0);
            Assert.True(timeQuest.canUseMyFeature.canUse);
        }
    
        // P5's rules: a finished exercise counts for an unfinished objective it matches and adds
        // its coins; a completed quest pays those coins once.
        [Fact]
        public void VisitorQuestProgressesWithMatchingExercisesAndPaysOnce()
        {
            var core = StartGame();
            SetEquipment(core, DataTables.instance.estateTypes[1], DataTables.instance.estateTypes[2]);
            SetProfile(core, 1, 0, 0);
            var quests = core.GetComponent<LogicQuests>();
            // The quest and the visitor share id 77, the key that GetVisitorQuest looks quests up
            // by.
            var quest = quests.visitorQuests.NewVisitorQuest(new VisitorQuestData(77));
            Assert.Same(quest, quests.visitorQuests.GetVisitorQuest(77));
            Assert.InRange(quest.objectivesCount, 1, quests.visitorObjectivesMax);
            var visitor = new PersonVisitor(core.GetComponent<IGameCore>().personManager, new PersonVisitorData(77, 100, Club, new VisitorQuestData(77)));
            var exercises = quests.GetClubExercises();
            // Exercise 10 is first asserted to match no objective, so sending it must leave
            // progress at zero.
            var unwanted = DataTables.instance.exercises[10];
            Assert.DoesNotContain(quest.objectives, o => o.Matches(unwanted));

            int coins = 0;
            // The finishing event is sent with null equipment, so only the person and the exercise
            // drive progress.
            StaticEvent<CharacterFinishingExerciseEvent.Delegate, Person, Equipment, Exercise, bool>.Send(visitor, null, unwanted, false);
            Assert.Equal(0, quest.objectivesCompleted);
            // Each pass finds a club exercise that matches the current objective and sends it. The
            // stage must stay New until the quest is complete, and the coins of the sent exercises
            // are summed to compare with the reward.
            while (!quest.completed)
            {
                Assert.Equal(QuestStage.New, quest.questStage);
                var exercise = exercises.First(e => quest.currentObjective.Matches(e));
                Assert.True(quest.CanUseEquipment(DataTables.instance.estateTypes.Values.First(t => t.exercises.Contains(exercise)), exercise.tier));
                StaticEvent<CharacterFinishingExerciseEvent.Delegate, Person, Equipment, Exercise, bool>.Send(visitor, null, exercise, false);
                coins += exercise.profits.coins;
            }
            Assert.Equal(QuestStage.Completed, quest.questStage);
            Assert.Equal(coins, quest.reward.coins);

            // The second claim must return false, and the wallet shows the coins paid only once.
            Assert.True(quest.Claim());
            Assert.False(quest.Claim());
            Assert.Equal(coins, core.GetComponent<IGameCore>().playerProfile.coins);
        }

        // Q3: a free athlete of the exercise's starting rank takes the sport equipment and one
        // unit of the resource; without the resource nothing starts.
        [Fact]
        public void SportsmanTrainingTakesAnAthleteAndTheResource()
        {
            var core = StartGame();
            var sportExercise = DataTables.instance.sportExercises.First();
            // The sport equipment gets id 7 and is placed in the sport club with the estate type
            // the exercise needs.
            Load(core.GetComponent<LogicEquipmentManager>(), new EquipmentPersistentData
            {
                equipmentData = new List<EquipmentData>
                {
                    new EquipmentData { id = 7, roomName = SportClub, estateType = DataTables.instance.estateTypes[sportExercise.estateTypeId] }
                }
            });
            // The sportsman with id 5 is loaded idle at the exercise's starting rank, trainFrom.
            var sportsmanData = new PersonSportsmanData(5, 100, SportClub, sportExercise.trainFrom) { state = PersonState.Idle };
            Load(core.GetComponent<LogicPersonManagerGame>(), new PersonsPersistentData { personsData = new List<PersonData> { sportsmanData } });
            SetProfile(core, 10, 0, 0);
            var training = core.GetComponent<SportsmanTrainingLogic>();
            Assert.Contains(sportExercise, training.GetExercisesForEquip(sportExercise.estateTypeId));

            // SetProfile left storage empty, so the resource check fails and training refuses to
            // start.
            Assert.False(training.HasResourcesForExercise(sportExercise));
            // No sportsman id is given, so the logic must choose the free athlete itself.
            Assert.False(training.Train(sportExercise, 7, PersonData.InvalidId));

            // Exactly one unit is added, and a successful start must use it up, leaving zero.
            core.GetComponent<IGameCore>().playerProfile.AddResource(sportExercise.needResource, 1, new Core.Analytics.Analytics.MoneyInfo("Test", "Training"));
            Assert.True(training.HasResourcesForExercise(sportExercise));
            Assert.True(training.Train(sportExercise, 7, PersonData.InvalidId));
            Assert.Equal(0, training.storage.GetResourcesCount(sportExercise.needResource));
            Assert.Equal(sportExercise.id, sportsmanData.currentSportExerciseId);
        }
    }
}

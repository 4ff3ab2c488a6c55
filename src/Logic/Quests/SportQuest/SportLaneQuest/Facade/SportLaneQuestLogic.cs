/*
 * Keeps one round of lanes in data and wraps it in currentLaneQuest through SetData, which every
 * replacement goes through. A round is Tutorial (one lane for one rank-0 athlete, no time limit),
 * ProgressAccumulation (lanesPerRound random lanes that expire after roundHours) or
 * WaitForNewQuests (cooldownHours before new lanes). Update fails expired rounds and ends
 * cooldowns only while the condition set by SetAutoFinishCooldownCondition holds. Claim,
 * SkipCooldown and FinishCooldownStateIfCan drive the other moves. Every move schedules a save and
 * raises onQuestsUpdated.
 */
using System;
using System.Collections;
using System.Linq;
using BridgeBinder;
using Core.EventSystem;
using Data;
using Data.PlayerProfile;
using Data.Room;
using Data.Sport;
using Logic.Estate;
using Logic.Facades;
using Logic.FacadesBase;
using Logic.Persons;
using Logic.Persons.Events;
using Logic.Serialization;
using Presentation.Facades;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Logic.Quests.SportQuest.SportLaneQuest.Facade
{
    /// <summary>
    /// The sport lane board: a round of lanes, each asking for athletes that are sent away when
    /// the lane is claimed (missing ones are bought for bucks). Claiming every lane in time pays
    /// the sequence reward in platinum; then the board waits for new lanes.
    /// </summary>
    [BindBridgeInterface(typeof(SportLaneQuestPresenter))]
    [DisallowMultipleComponent]
    public class SportLaneQuestLogic : BaseLogicFacade, IPersistent
    {
        public int levelRequired = 3;
        /// <summary>
        /// Number of lanes NewRound builds; the tutorial round always has one.
        /// </summary>
        public int lanesPerRound = 3;
        public int sportsmenPerLaneMax = 3;
        public float roundHours = 24f;
        public float cooldownHours = 8f;
        /// <summary>
        /// Paid when the last lane of a round is claimed; Claim checks the storage has room before
        /// anything else changes.
        /// </summary>
        public int sequenceRewardPlatinum = 5;
        /// <summary>
        /// Lane i takes id i modulo the length and the tutorial takes the first, so the array must
        /// not be empty.
        /// </summary>
        public string[] questTypeIds = { "laneQuestSprint", "laneQuestRelay", "laneQuestMarathon" };

        public event Action onQuestsUpdated;
        public event Action<string, RoomData, IRoomSetupDataInfo> onRoomSizeUpdated;
        public event Action OnExerciseFinish;

        private LaneQuestLogic.State data;
        /// <summary>
        /// Null by default, and then Update never ends a cooldown on its own.
        /// </summary>
        private Func<bool> autoFinishCooldownCondition;

        public LaneQuestLogic currentLaneQuest { get; private set; }
        public Cost sequenceReward { get; private set; }

        public LogicSportsmen sportsmen => gameCore.sportsmen;
        public LogicSportsmen sportsmanManager => gameCore.sportsmen;
        public bool isClubInEditMode => gameCore.equipmentManager.isInEditMode;
        public bool isLaneQuestTutorialRunning => currentLaneQuest.state == LaneQuestState.Tutorial;
        /// <summary>
        /// Also true while the general tutorial of LogicQuests is running.
        /// </summary>
        public bool isAnyTutorialRunning => gameCore.quests.tutorial.isRunning || isLaneQuestTutorialRunning;
        public bool isTutorialQuest => isLaneQuestTutorialRunning;

        /// <summary>
        /// The board works once the club has a sport room and the player the level for it.
        /// </summary>
        public bool canUseMyFeature => !string.IsNullOrEmpty(gameCore.roomManager.GetRoomNameOfType(RoomType.SportClub)) && playerProfile.level >= levelRequired;

        /// <summary>
        /// The share of this round's lanes already claimed, 0 to 1.
        /// </summary>
        public float progress
        {
            get
            {
                var quests = currentLaneQuest.GetQuestList();
                // E.g. 1 of 3 lanes claimed gives 0.333; a round without lanes gives 0.
                return quests.Count == 0 ? 0f : (float) quests.Count(q => q.claimed) / quests.Count;
            }
        }

        private void Awake()
        {
            // Gives the board a round before any load; a successful Deserialize replaces it.
            SetData(NewTutorialRound());
            StaticEvent<CharacterEndedExerciseEvent.Delegate, Person, Equipment, Exercise, bool>.Event += OnCharacterEndedExercise;
        }

        private void OnDestroy()
        {
            StaticEvent<CharacterEndedExerciseEvent.Delegate, Person, Equipment, Exercise, bool>.Event -= OnCharacterEndedExercise;
        }

        private void OnCharacterEndedExercise(Person person, Equipment equipment, Exercise exercise, bool skipped)
        {
            // Only sportsmen count, and only once they are in ExerciseComplete.
            if (person is PersonSportsman) OnExerciseFinish?.Invoke();
        }

        /// <summary>
        /// A running round whose time is up fails; a finished cooldown starts new lanes on its own
        /// only while the condition holds (the board window is open).
        /// </summary>
        private void Update()
        {
            // The tutorial round is not checked here and has no end time, so only a running round
            // can expire; it fails without the reward.
            if (data.state == LaneQuestState.ProgressAccumulation && DateTime.UtcNow >= data.stateEndTime)
            {
                EndRound(true);
            }
            else if (data.state == LaneQuestState.WaitForNewQuests && DateTime.UtcNow >= data.stateEndTime &&
                     autoFinishCooldownCondition != null && autoFinishCooldownCondition())
            {
                FinishCooldownStateIfCan();
            }
        }

        public void SetAutoFinishCooldownCondition(Func<bool> condition)
        {
            autoFinishCooldownCondition = condition;
        }

        public void FinishCooldownStateIfCan()
        {
            // Checks both state and time, so an early call changes nothing.
            if (data.state != LaneQuestState.WaitForNewQuests || DateTime.UtcNow < data.stateEndTime) return;
            SetData(NewRound());
            gameCore.ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
            onQuestsUpdated?.Invoke();
        }

        public Cost GetSkipCooldownCost()
        {
            // Remaining seconds are rounded up and clamped at 0; e.g. 90.2 s left is priced as 91
            // s.
            var seconds = Mathf.Max(0, Mathf.CeilToInt((float) (data.stateEndTime - DateTime.UtcNow).TotalSeconds));
            return new Cost(Cost.CostType.BucksOnly, DynamicPrice.GetSkipCost(seconds));
        }

        /// <summary>
        /// Pays to end the wait for new lanes. False only when the bucks are missing.
        /// </summary>
        public bool SkipCooldown()
        {
            // Outside the cooldown nothing is spent and true is returned.
            if (data.state != LaneQuestState.WaitForNewQuests) return true;
            var cost = GetSkipCooldownCost();
            // A failed spend leaves the cooldown end untouched.
            if (cost.value > 0 && !playerProfile.SpendMoney(cost, new global::Core.Analytics.Analytics.MoneyInfo("SportLaneQuest", "SkipCooldown"))) return false;
            // Moving the end to now lets FinishCooldownStateIfCan pass its guard and start a new
            // round at once.
            data.stateEndTime = DateTime.UtcNow;
            FinishCooldownStateIfCan();
            return true;
        }

        public int GetSportsmenShortage(SingleSportLaneQuest quest)
        {
            // Total missing athletes over all shortage units.
            return quest.GetSporsmenShortage(sportsmen).Sum(u => u.count);
        }

        /// <summary>
        /// Claims a lane: the missing athletes are paid in bucks, the others are sent away. The
        /// last lane of a round pays the platinum reward, which must fit in the storage first.
        /// </summary>
        public void Claim(int index, SportsmanCostUnit[] ignoredShortage)
        {
            var quest = currentLaneQuest.GetQuest(index);
            // Throws for an unknown index, a lane already claimed, or during the cooldown; lanes
            // of the tutorial and of a running round can be claimed.
            if (quest == null || quest.claimed || data.state == LaneQuestState.WaitForNewQuests)
                throw new InvalidOperationException("Lane quest " + index + " cannot be claimed now");

            var shortage = quest.GetSporsmenShortage(sportsmen);
            // Counted before the lane is marked claimed: one unclaimed lane left means this claim
            // ends the round, the tutorial's single lane included.
            var lastLane = currentLaneQuest.GetQuestList().Count(q => !q.claimed) == 1;
            // Runs before any spend or removal, so a full storage leaves everything unchanged.
            if (lastLane && !StorageHasRoomFor(sequenceRewardPlatinum)) throw new NeedMoreStorageException(sequenceRewardPlatinum);
            if (shortage.Length > 0)
            {
                // A shortage in the tutorial, or bucks that fall short, returns without claiming
                // and without an exception.
                if (isTutorialQuest) return;
                if (!playerProfile.SpendMoney(sportsmen.GetSportsmenCost(shortage), new global::Core.Analytics.Analytics.MoneyInfo("Sportsmen", "lane quest purchase"))) return;
            }

            foreach (var unit in quest.requiredSportsmen)
            {
                // Only the owned athletes are removed; e.g. 3 of a rank needed with a shortage of
                // 2: 1 is removed, the other 2 were paid in bucks.
                var missing = shortage.Where(u => u.sportsmanType == unit.sportsmanType).Sum(u => u.count);
                sportsmen.RemoveSportsmen(unit.sportsmanType, unit.count - missing);
            }

            // Marked before EndRound so the round counts as fully claimed when it ends.
            quest.state.claimed = true;
            // The last claim ends the round as a success, so the platinum is paid and the cooldown
            // starts, also after the tutorial lane.
            if (lastLane) EndRound(false);
            gameCore.ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
            onQuestsUpdated?.Invoke();
        }

        public void DestroyRewardInSeconds(float seconds)
        {
            // Clears the shown reward after the delay; the platinum stays in the storage.
            StartCoroutine(DestroyRewardJob(seconds));
        }

        private IEnumerator DestroyRewardJob(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            sequenceReward = null;
        }

        private void EndRound(bool failed)
        {
            if (!failed)
            {
                // The Cost only describes the reward and is kept in sequenceReward; AddResource is
                // what puts the platinum in the storage.
                var reward = new Cost { type = Cost.CostType.ResourcesOnly };
                reward.AddResource(ResourceType.Platinum, sequenceRewardPlatinum);
                playerProfile.AddResource(ResourceType.Platinum, sequenceRewardPlatinum, new global::Core.Analytics.Analytics.MoneyInfo("SportLaneQuest", "SequenceReward"));
                sequenceReward = reward;
            }

            data.state = LaneQuestState.WaitForNewQuests;
            // Records whether the round just ended failed or succeeded.
            data.lastProgressAccumulationFailed = failed;
            // The cooldown is counted from the moment the round ends.
            data.stateEndTime = DateTime.UtcNow.AddHours(cooldownHours);
            gameCore.ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
            onQuestsUpdated?.Invoke();
        }

        private bool StorageHasRoomFor(int amount)
        {
            // True when the amount fits the free space; e.g. 48 of 50 stored and 5 to add gives
            // false.
            return playerProfile.storage.countTotal + amount <= playerProfile.storage.capacity;
        }

        private LaneQuestLogic.State NewTutorialRound()
        {
            // DateTime.MaxValue as end time means the tutorial round never expires.
            var round = new LaneQuestLogic.State { state = LaneQuestState.Tutorial, stateEndTime = DateTime.MaxValue };
            round.quests.Add(new SingleSportLaneQuest.State
            {
                questTypeId = questTypeIds[0],
                sportsmen = new[] { new SportsmanCostUnit { sportsmanType = Data.Person.SportsmanType.Sportsman_0, count = 1 } }
            });
            return round;
        }

        /// <summary>
        /// New lanes ask for athletes up to the best rank the club has.
        /// </summary>
        private LaneQuestLogic.State NewRound()
        {
            var bestRank = sportsmen.GetBestRank();
            var round = new LaneQuestLogic.State { state = LaneQuestState.ProgressAccumulation, stateEndTime = DateTime.UtcNow.AddHours(roundHours) };
            for (var i = 0; i < lanesPerRound; i++)
            {
                round.quests.Add(new SingleSportLaneQuest.State
                {
                    questTypeId = questTypeIds[i % questTypeIds.Length],
                    sportsmen = new[]
                    {
                        new SportsmanCostUnit
                        {
                            // Random.Range with ints excludes the upper bound, so ranks run from 0
                            // to bestRank and counts from 1 to sportsmenPerLaneMax; every lane
                            // asks for one athlete type.
                            sportsmanType = (Data.Person.SportsmanType) Random.Range(0, (int) bestRank + 1),
                            count = Random.Range(1, sportsmenPerLaneMax + 1)
                        }
                    }
                });
            }
            return round;
        }

        private void SetData(LaneQuestLogic.State newData)
        {
            data = newData;
            // The wrapper is rebuilt so it always reads the current data.
            currentLaneQuest = new LaneQuestLogic(data);
        }

        #region IPersistent

        string IPersistent.propertyName => typeof(SportLaneQuestLogic).Name;
        Type IPersistent.propertyType => typeof(LaneQuestLogic.State);

        bool IPersistent.Deserialize(object obj)
        {
            var loaded = obj as LaneQuestLogic.State;
            if (loaded == null) return false;
            SetData(loaded);
            return true;
        }

        object IPersistent.Serialize()
        {
            return data;
        }

        void IPersistent.OnPreLoad()
        {
        }

        void IPersistent.OnLoaded(bool success)
        {
            // A failed load restarts with the tutorial round.
            if (!success) SetData(NewTutorialRound());
        }

        void IPersistent.OnPostLoad(TimeSpan timePassedSinceSave)
        {
        }

        void IPersistent.OnLoadSkipped()
        {
        }

        void IPersistent.InitDefaultData()
        {
            SetData(NewTutorialRound());
        }

        #endregion
    }
}

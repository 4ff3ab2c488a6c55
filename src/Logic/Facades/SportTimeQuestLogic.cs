/*
 * Runs one repeating order for athletes. Awake sets up a first rank-0 order that is ready at once,
 * and it relays level-up events to its own onLevelUp. Update keeps polling whether the club holds
 * the ordered athletes and raises onQuestCompleted once each time that turns true. Claim takes the
 * athletes, pays the coins and replaces the order with one whose wait ends waitHours later;
 * SkipTimer spends bucks to end that wait now. The quest object is the whole saved state: a load
 * replaces it, and the defaults rebuild the rank-0 order.
 */
using System;
using BridgeBinder;
using Core.EventSystem;
using Data;
using Data.Person;
using Data.Room;
using Data.Sport;
using Logic.FacadesBase;
using Logic.PlayerProfile.Events;
using Logic.Quests.SportQuest;
using Logic.Serialization;
using Presentation.Facades;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Logic.Facades
{
    /// <summary>
    /// The time quest agent: one order of athletes at a time; after a claim the next order comes
    /// when the wait is over, or at once for bucks.
    /// </summary>
    [BindBridgeInterface(typeof(SportTimeQuestPresenter))]
    [DisallowMultipleComponent]
    public class SportTimeQuestLogic : BaseLogicFacade, IPersistent
    {
        /// <summary>
        /// Checked by canUseMyFeature only after the sport club exists.
        /// </summary>
        public int levelRequired = 4;
        public float waitHours = 4f;
        /// <summary>
        /// Upper bound of the random athlete count, inclusive: NewQuest draws from 1 to this value.
        /// </summary>
        public int sportsmenMax = 3;
        /// <summary>
        /// Reward is coinsPerSportsman × count × (rank index + 1); e.g. 2 athletes of rank index 1
        /// pay 50 × 2 × 2 = 200 coins.
        /// </summary>
        public int coinsPerSportsman = 50;

        public event Action onQuestCompleted;
        public event Action onQuestClaimed;
        public event Action<string, RoomData, IRoomSetupDataInfo> onRoomSizeUpdated;
        public event Action<int> onLevelUp;

        /// <summary>
        /// The completion state Update saw last, so onQuestCompleted fires only on a false-to-true
        /// change; Claim resets it for the next order.
        /// </summary>
        private bool wasCompleted;

        public SportTimeQuest quest { get; private set; }
        public LogicSportsmen sportsmanManager => gameCore.sportsmen;

        /// <summary>
        /// Locked until the club has a sport room, then until the player reaches the level.
        /// </summary>
        public CanUseFeatureResult canUseMyFeature
        {
            get
            {
                // The sport club check comes first, so a high-level player without that room still
                // gets DependencyLocked.
                if (string.IsNullOrEmpty(gameCore.roomManager.GetRoomNameOfType(RoomType.SportClub)))
                    return new CanUseFeatureResult(CanUseFeatureResult.ResultType.DependencyLocked);
                if (playerProfile.level < levelRequired)
                    return new CanUseFeatureResult(CanUseFeatureResult.ResultType.LockedNeededLevel, levelRequired);
                return new CanUseFeatureResult(CanUseFeatureResult.ResultType.CanUse);
            }
        }

        private void Awake()
        {
            // Gives quest a value before any load; a successful Deserialize replaces it.
            quest = NewQuest(DateTime.UtcNow, SportsmanType.Sportsman_0);
            // Paired with the removal in OnDestroy, so the static event keeps no handler of a
            // destroyed component.
            StaticEvent<LevelUpEvent.Delegate, int>.Event += OnLevelUp;
        }

        private void OnDestroy()
        {
            StaticEvent<LevelUpEvent.Delegate, int>.Event -= OnLevelUp;
        }

        private void OnLevelUp(int level)
        {
            onLevelUp?.Invoke(level);
        }

        /// <summary>
        /// Announces the moment the order can be claimed.
        /// </summary>
        private void Update()
        {
            // Nothing is polled before the game has started, so no completion is announced during
            // loading.
            if (!gameCore.isGameStarted) return;
            var completed = quest.IsCompleted(sportsmanManager);
            if (completed && !wasCompleted) onQuestCompleted?.Invoke();
            wasCompleted = completed;
        }

        public void SkipTimer()
        {
            // When the quest is not waiting, nothing is charged and nothing changes.
            if (!quest.isWaiting) return;
            // Remaining seconds are rounded up, so 0.2 s left is priced as 1 second.
            var cost = new Cost(Cost.CostType.BucksOnly, DynamicPrice.GetSkipCost(Mathf.CeilToInt((float) quest.timeLeft.TotalSeconds)));
            // A zero price spends nothing; a failed spend throws before the end time is touched.
            if (cost.value > 0 && !playerProfile.SpendMoney(cost, new global::Core.Analytics.Analytics.MoneyInfo("SportTimeQuest", "SkipTimer")))
                throw new InvalidOperationException("Not enough bucks to skip the time quest timer");
            // Moving the end time to now ends the wait.
            quest.waitEndTime = DateTime.UtcNow;
            gameCore.ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
        }

        /// <summary>
        /// Sends the athletes away, pays the coins and starts the wait for the next order.
        /// </summary>
        public void Claim()
        {
            // Throws rather than returning, so callers must check completion first.
            if (!quest.IsCompleted(sportsmanManager)) throw new InvalidOperationException("The time quest is not completed");
            // Athletes are removed before the coins are paid, by the type and count stored in the
            // claimed order.
            sportsmanManager.RemoveSportsmen(quest.sportsmen.sportsmanType, quest.sportsmen.count);
            playerProfile.AddCoins(quest.rewardCoins, new global::Core.Analytics.Analytics.MoneyInfo("SportTimeQuest", quest.sportsmen.sportsmanType.ToString()));
            // The next order's rank range comes from the best rank at claim time, and it stays
            // waiting for waitHours.
            quest = NewQuest(DateTime.UtcNow.AddHours(waitHours), sportsmanManager.GetBestRank());
            // Without this reset Update would not announce the new order's completion.
            wasCompleted = false;
            gameCore.ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
            onQuestClaimed?.Invoke();
        }

        /// <summary>
        /// Orders athletes up to the best rank the club has; higher ranks pay more.
        /// </summary>
        private SportTimeQuest NewQuest(DateTime waitEndTime, SportsmanType bestRank)
        {
            // Random.Range with ints excludes the upper bound, so the +1 makes bestRank reachable;
            // e.g. best rank index 2 gives 0, 1 or 2.
            var rank = (SportsmanType) Random.Range(0, (int) bestRank + 1);
            var count = Random.Range(1, sportsmenMax + 1);
            return new SportTimeQuest
            {
                sportsmen = new SportsmanCostUnit { sportsmanType = rank, count = count },
                rewardCoins = coinsPerSportsman * count * ((int) rank + 1),
                waitEndTime = waitEndTime
            };
        }

        #region IPersistent

        /// <summary>
        /// The entry is saved and found under the class name.
        /// </summary>
        string IPersistent.propertyName => typeof(SportTimeQuestLogic).Name;
        Type IPersistent.propertyType => typeof(SportTimeQuest);

        bool IPersistent.Deserialize(object obj)
        {
            var loaded = obj as SportTimeQuest;
            // A null or wrong-typed object is rejected and the current quest is kept.
            if (loaded == null) return false;
            quest = loaded;
            return true;
        }

        object IPersistent.Serialize()
        {
            return quest;
        }

        void IPersistent.OnPreLoad()
        {
        }

        void IPersistent.OnLoaded(bool success)
        {
        }

        void IPersistent.OnPostLoad(TimeSpan timePassedSinceSave)
        {
        }

        void IPersistent.OnLoadSkipped()
        {
        }

        void IPersistent.InitDefaultData()
        {
            // Same ready-at-once rank-0 order that Awake builds.
            quest = NewQuest(DateTime.UtcNow, SportsmanType.Sportsman_0);
        }

        #endregion
    }
}

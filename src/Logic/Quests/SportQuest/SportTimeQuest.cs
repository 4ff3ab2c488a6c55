using System;
using Data.Sport;
using Logic.Facades;

namespace Logic.Quests.SportQuest
{
    /// <summary>
    /// The time quest's current order: athletes of one rank for a coin reward. It opens when its
    /// wait time is over.
    /// </summary>
    public class SportTimeQuest
    {
        public SportsmanCostUnit sportsmen;
        public int rewardCoins;
        public DateTime waitEndTime;

        public bool isWaiting => DateTime.UtcNow < waitEndTime;

        public TimeSpan timeLeft => isWaiting ? waitEndTime - DateTime.UtcNow : TimeSpan.Zero;

        public int GetShortage(LogicSportsmen sportsmanManager)
        {
            return Math.Max(0, sportsmen.count - sportsmanManager.GetAvailableSportsmanCount(sportsmen.sportsmanType));
        }

        public bool IsCompleted(LogicSportsmen sportsmanManager)
        {
            return !isWaiting && GetShortage(sportsmanManager) == 0;
        }
    }
}

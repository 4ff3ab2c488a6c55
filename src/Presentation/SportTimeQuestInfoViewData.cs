using System;
using Data.Sport;
using Logic.Facades;
using Logic.Quests.SportQuest;

namespace Presentation
{
    /// <summary>
    /// What the time quest window shows: the athletes ordered against those free to be sent, the
    /// reward, and the end of the wait before the order opens.
    /// </summary>
    public class SportTimeQuestInfoViewData
    {
        public readonly SportsmanCostUnit sportsmen;
        public readonly int availableSportsmen;
        public readonly int rewardCoins;
        public readonly DateTime waitEndTime;
        public readonly bool canClaim;

        public SportTimeQuestInfoViewData(SportTimeQuest quest, LogicSportsmen sportsmanManager)
        {
            sportsmen          = quest.sportsmen;
            availableSportsmen = sportsmanManager.GetAvailableSportsmanCount(quest.sportsmen.sportsmanType);
            rewardCoins        = quest.rewardCoins;
            waitEndTime        = quest.waitEndTime;
            canClaim           = quest.IsCompleted(sportsmanManager);
        }
    }
}

using System.Linq;
using Data;
using Data.Sport;
using Logic.Facades;
using Logic.Quests.SportQuest.SportLaneQuest;

namespace Presentation
{
    /// <summary>
    /// What the lane quest window shows for the selected lane: the athletes it asks for against
    /// those free to be sent, and whether it can be claimed.
    /// </summary>
    public class SportLaneQuestInfoViewData
    {
        public readonly string questName;
        public readonly SportsmanCostUnit[] requiredSportsmen;
        /// <summary>Athletes free to be sent, one count per entry of requiredSportsmen.</summary>
        public readonly int[] availableSportsmen;
        public readonly bool canClaim;

        public bool isBuyButtonInteractable;
        public string bubbleText;

        public SportLaneQuestInfoViewData(SingleSportLaneQuest quest, LogicSportsmen sportsmanManager, LaneQuestLogic laneQuest)
        {
            questName          = Loc.Get(quest.questTypeId);
            requiredSportsmen  = quest.requiredSportsmen;
            availableSportsmen = requiredSportsmen.Select(u => sportsmanManager.GetAvailableSportsmanCount(u.sportsmanType)).ToArray();
            canClaim           = !quest.claimed && quest.GetSporsmenShortage(sportsmanManager).Length == 0;
        }
    }
}

using System.Linq;
using Data.Sport;
using Logic.Facades;

namespace Logic.Quests.SportQuest.SportLaneQuest
{
    /// <summary>
    /// One lane of the board: the athletes it asks for, sent away when the lane is claimed.
    /// </summary>
    public class SingleSportLaneQuest
    {
        public class State
        {
            public string questTypeId;
            public SportsmanCostUnit[] sportsmen;
            public bool claimed;
        }

        public readonly State state;

        public SingleSportLaneQuest(State state)
        {
            this.state = state;
        }

        public string questTypeId => state.questTypeId;
        public SportsmanCostUnit[] requiredSportsmen => state.sportsmen;
        public bool claimed => state.claimed;
        public bool completed => state.claimed;

        /// <summary>
        /// The athletes still missing per type, counting only those free to be sent away; empty
        /// when the lane can be claimed as it is.
        /// </summary>
        public SportsmanCostUnit[] GetSporsmenShortage(LogicSportsmen sportsmen)
        {
            return state.sportsmen
                .Select(u => new SportsmanCostUnit { sportsmanType = u.sportsmanType, count = u.count - sportsmen.GetAvailableSportsmanCount(u.sportsmanType) })
                .Where(u => u.count > 0).ToArray();
        }
    }
}

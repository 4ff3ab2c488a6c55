using System;
using System.Collections.Generic;
using System.Linq;

namespace Logic.Quests.SportQuest.SportLaneQuest
{
    /// <summary>
    /// One round of lanes: while it runs (Tutorial, ProgressAccumulation) lanes are claimed; it
    /// ends in WaitForNewQuests, after every lane was claimed or after its time ran out.
    /// </summary>
    public class LaneQuestLogic
    {
        public class State
        {
            public LaneQuestState state;
            public List<SingleSportLaneQuest.State> quests = new List<SingleSportLaneQuest.State>();
            public DateTime stateEndTime;
            public bool lastProgressAccumulationFailed;
        }

        public readonly State data;
        private readonly List<SingleSportLaneQuest> quests;

        public LaneQuestLogic(State data)
        {
            this.data = data;
            quests = data.quests.Select(q => new SingleSportLaneQuest(q)).ToList();
        }

        public LaneQuestState state => data.state;

        public bool isLastProgressAccumulationFailed => data.lastProgressAccumulationFailed;

        public SingleSportLaneQuest GetQuest(int index)
        {
            return index >= 0 && index < quests.Count ? quests[index] : null;
        }

        public IList<SingleSportLaneQuest> GetQuestList()
        {
            return quests;
        }
    }
}

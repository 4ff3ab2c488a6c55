using Data.PlayerProfile;
using Data.Quests;

namespace Logic.Quests.Juicer
{
    /// <summary>
    /// The drink order of a juice-bar client: the juice it waits for, the drink exercise once it is
    /// served, the exercise that follows the drink, and the coins paid on claim.
    /// </summary>
    public class JuiceQuestLogic
    {
        public class State
        {
            public int juicerId;
            public int exerciseId;
            public int exerciseCompleteId;
            public ResourceType juice;
            public int coins;
            public bool served;
            public bool seen;
            public bool completed;
            public bool claimed;
        }

        public readonly State state;
        private readonly JuiceQuestManager owner;

        public JuiceQuestLogic(State state, JuiceQuestManager owner)
        {
            this.state = state;
            this.owner = owner;
        }

        public int juicerId => state.juicerId;
        public int exerciseId => state.exerciseId;
        public int exerciseCompleteId => state.exerciseCompleteId;
        public ResourceType juice => state.juice;
        public bool served => state.served;
        public bool completed => state.completed;
        public QuestStage questStage => state.completed ? QuestStage.Completed : state.seen ? QuestStage.InProgress : QuestStage.New;

        public void WasSeen()
        {
            state.seen = true;
        }

        public bool Claim()
        {
            if (!state.completed || state.claimed) return false;
            state.claimed = true;
            owner.OnClaimed(this);
            return true;
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using Data;
using Data.Estate;
using Data.Estate.Info;
using Data.Quests;
using Logic.Quests.Base;

namespace Logic.Quests.Visitor
{
    /// <summary>
    /// The workout quest of a visitor (or the level-up quest of an assistant): objectives that
    /// progress with finished exercises, coins that add up from those exercises and are paid on
    /// claim, and what the visitor becomes afterwards.
    /// </summary>
    public class VisitorQuestLogic
    {
        public class State
        {
            public int visitorId;
            public string visitorName;
            public List<VisitorQuestObjectiveLogic.State> objectives = new List<VisitorQuestObjectiveLogic.State>();
            public QuestReward reward = new QuestReward();
            public bool seen;
            public bool claimed;
        }

        public readonly State state;
        private readonly VisitorQuestManager owner;

        public VisitorQuestLogic(State state, VisitorQuestManager owner)
        {
            this.state = state;
            this.owner = owner;
            objectives = state.objectives.Select(o => new VisitorQuestObjectiveLogic(o)).ToList();
        }

        public List<VisitorQuestObjectiveLogic> objectives { get; private set; }
        public int visitorId => state.visitorId;
        public string visitorName { get => state.visitorName; set => state.visitorName = value; }
        public QuestReward reward => state.reward;
        public int objectivesCount => objectives.Count;
        public int objectivesCompleted => objectives.Count(o => o.completed);
        public bool completed => objectives.All(o => o.completed);
        public VisitorQuestObjectiveLogic currentObjective => objectives.FirstOrDefault(o => !o.completed);
        public VisitorQuestObjectiveLogic lastCompletedObjective => objectives.LastOrDefault(o => o.completed);

        /// <summary>
        /// New until the player has looked at the visitor, Completed once every objective is done.
        /// </summary>
        public QuestStage questStage => completed ? QuestStage.Completed : state.seen ? QuestStage.InProgress : QuestStage.New;

        public void WasSeen()
        {
            state.seen = true;
        }

        public void OnVisitorKick()
        {
            owner.RemoveQuest(this);
        }

        /// <summary>
        /// True when the equipment offers, at this tier, an exercise that an unfinished objective
        /// asks for.
        /// </summary>
        public bool CanUseEquipment(EstateType estateType, int tier)
        {
            return estateType.exercises.Any(e => e.tier == tier && objectives.Any(o => !o.completed && o.Matches(e)));
        }

        /// <summary>
        /// Counts the exercise for the first unfinished objective it matches and adds its coins to
        /// the reward. Returns false when no objective wanted it.
        /// </summary>
        public bool OnExerciseDone(Exercise exercise)
        {
            var objective = objectives.FirstOrDefault(o => !o.completed && o.Matches(exercise));
            if (objective == null) return false;
            objective.CompleteSteps(1);
            state.reward.coins += exercise.profits.coins;
            return true;
        }

        /// <summary>
        /// Coins gathered so far plus, when the given equipment offers an exercise for the current
        /// objective, that exercise's coins for each repetition still missing.
        /// </summary>
        public Cost CalculateEstimatedRewards(IEquipmentInfo equipment)
        {
            var coins = state.reward.coins;
            var objective = currentObjective;
            if (equipment != null && objective != null)
            {
                var exercise = equipment.estateType.exercises.FirstOrDefault(objective.Matches);
                if (exercise != null) coins += exercise.profits.coins * (objective.iterationsGoal - objective.iterationsDone);
            }
            return new Cost(Cost.CostType.CoinsOnly, coins);
        }

        /// <summary>
        /// Pays the gathered coins once every objective is done; a quest is claimed only once.
        /// </summary>
        public bool Claim()
        {
            if (!completed || state.claimed) return false;
            state.claimed = true;
            owner.OnClaimed(this);
            return true;
        }
    }
}

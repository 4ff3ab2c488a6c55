/*
 * Wraps the mutable State of one visitor quest objective and shows it as read-only values. Only
 * CompleteSteps changes progress. Matches decides whether a finished exercise counts: an Exercise
 * objective needs the same id, and a Stats objective needs a positive value in its stat. It reads
 * that value through the static GetStat, which quest generation also uses. GetData copies the
 * current values into a VisitorQuestObjectiveData.
 */
using Data;
using Data.Quests.Visitor;
using UnityEngine;

namespace Logic.Quests.Visitor
{
    /// <summary>
    /// One objective of a visitor quest: repeat one exercise (Exercise), or any exercise that
    /// trains one stat (Stats), iterationsGoal times.
    /// </summary>
    public class VisitorQuestObjectiveLogic
    {
        public class State
        {
            public VisitorQuestType type;
            public int exerciseId;
            public ExersiseType exerciseType;
            public int iterationsGoal;
            public int iterationsDone;
        }

        public readonly State state;

        public VisitorQuestObjectiveLogic(State state)
        {
            this.state = state;
        }

        public VisitorQuestType type => state.type;
        public ExersiseType exerciseType => state.exerciseType;
        public int iterationsGoal => state.iterationsGoal;
        public int iterationsDone => state.iterationsDone;
        /// <summary>
        /// A goal of 0 counts as completed from the start.
        /// </summary>
        public bool completed => state.iterationsDone >= state.iterationsGoal;
        /// <summary>
        /// With 2 of 5 repetitions done this gives "2/5".
        /// </summary>
        public string progress => string.Format("{0}/{1}", state.iterationsDone, state.iterationsGoal);

        /// <summary>
        /// The exercise of an Exercise objective; null for a Stats objective.
        /// </summary>
        public Exercise exercise
        {
            get
            {
                Exercise result;
                // An id missing from the exercise table also gives null.
                return state.type == VisitorQuestType.Exercise && DataTables.instance.exercises.TryGetValue(state.exerciseId, out result) ? result : null;
            }
        }

        public bool Matches(Exercise done)
        {
            // For a Stats objective on Legs, any exercise with a legs value above 0 counts,
            // whatever its id.
            return state.type == VisitorQuestType.Exercise ? done.id == state.exerciseId : GetStat(done, state.exerciseType) > 0;
        }

        /// <summary>
        /// Adds steps without passing the goal; negative counts add nothing.
        /// </summary>
        public void CompleteSteps(int steps)
        {
            // Goal 5, done 4, steps 3: Min(5, 4 + 3) gives 5. Steps of -2 are treated as 0, so
            // progress stays at 4.
            state.iterationsDone = Mathf.Min(state.iterationsGoal, state.iterationsDone + Mathf.Max(0, steps));
        }

        public VisitorQuestObjectiveData GetData()
        {
            return new VisitorQuestObjectiveData
            {
                exercise = exercise,
                exerciseType = state.exerciseType,
                iterationsDone = state.iterationsDone,
                iterationsGoal = state.iterationsGoal
            };
        }

        public static int GetStat(Exercise exercise, ExersiseType type)
        {
            switch (type)
            {
                case ExersiseType.Cardio: return exercise.stats.cardio;
                case ExersiseType.Torso: return exercise.stats.torso;
                case ExersiseType.Arms: return exercise.stats.arms;
                case ExersiseType.Legs: return exercise.stats.legs;
                // Unknown and any other type read as 0, so a Stats objective with such a type
                // never matches.
                default: return 0;
            }
        }
    }
}

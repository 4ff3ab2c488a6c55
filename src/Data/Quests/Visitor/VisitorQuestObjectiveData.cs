namespace Data.Quests.Visitor
{
    /// <summary>
    /// A quest objective as the views show it: an exercise to repeat, or (with no exercise) stat
    /// points of one exercise type to gain.
    /// </summary>
    public class VisitorQuestObjectiveData
    {
        public Exercise exercise;
        public ExersiseType exerciseType = ExersiseType.Unknown;
        public int iterationsDone;
        public int iterationsGoal;
    }
}

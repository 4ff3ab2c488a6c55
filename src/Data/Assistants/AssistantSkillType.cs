/*
 * Assistant skill kinds: training time, level-up experience reductions, or a revenue increase.
 */
namespace Data.Assistants
{
    public enum AssistantSkillType
    {
        TrainTimeReduce,
        RavenueIncrease,
        SelfTrainTimeReduce,
        SelfLevelUpExpReduce
    }
}

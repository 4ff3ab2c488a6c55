/*
 * States an assistant can be in during workout and work activities.
 */
namespace Data.Person
{
    public enum AssistantState
    {
        Idle,
        Workout,
        WorkoutIdle,
        WorkoutSentenced,
        Work,
        WorkMax
    }
}

/*
 * Lists the states a person can be in; PersonData starts in Idle.
 */
namespace Data.Person
{
    public enum PersonState
    {
        Idle,
        Entering,
        InQueue,
        WaitingForCheckIn,
        WorkoutPending,
        Workout,
        ExerciseComplete,
        Leaving,
        Sentenced
    }
}

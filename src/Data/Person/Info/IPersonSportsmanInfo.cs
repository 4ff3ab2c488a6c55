/*
 * Read-only sportsman info: its type, current exercise id, and current-or-next type.
 */
namespace Data.Person.Info
{
    public interface IPersonSportsmanInfo : IPersonInfo
    {
        SportsmanType sportsmanType { get; }
        int currentSportExerciseId { get; }

        SportsmanType currentOrNextSportsmanType { get; }
    }
}

using System;
using Data.Person;
using Data.PlayerProfile;

namespace Data.Sport
{
    /// <summary>
    /// Training on sport equipment: a sportsman of trainFrom rank spends one needResource and,
    /// after duration, becomes trainTo.
    /// </summary>
    public class SportExercise
    {
        public const int InvalidId = -1;

        public int id = InvalidId;
        // The estate type of the sport equipment.
        public int estateTypeId;
        // The exercise the sportsman plays on that equipment.
        public int exerciseId = Exercise.InvalidId;
        public SportsmanType trainFrom;
        public SportsmanType trainTo;
        public ResourceType needResource;
        public TimeSpan duration;
    }
}

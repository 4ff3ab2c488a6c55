using System;
using Data.Stats;

namespace Data
{
    /// <summary>
    /// One exercise of an equipment type, as the data tables define it.
    /// </summary>
    public class Exercise
    {
        public enum InterruptType
        {
            Uninterruptable,
            ForBucks,
            ForBucksNoFree,
            ForFree
        }

        public const int InvalidId = -1;

        public int id = InvalidId;
        public string locNameId;
        public int tier;
        public TimeSpan duration;
        public InterruptType interruptType;
        // The animation index the character plays on the equipment.
        public int characterAnimation;
        public int icon;
        public ExerciseStats stats = new ExerciseStats();
        public ExerciseProfits profits = new ExerciseProfits();
    }
}

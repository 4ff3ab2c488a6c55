using System.Linq;

namespace Data.Stats
{
    /// <summary>
    /// The stat points an exercise gives.
    /// </summary>
    public class ExerciseStats
    {
        public int cardio;
        public int torso;
        public int arms;
        public int legs;

        /// <summary>
        /// All four stats, highest first; equal values keep the order cardio, torso, arms, legs.
        /// </summary>
        public StatValue[] GetSorted()
        {
            return new[]
            {
                new StatValue(ExersiseType.Cardio, cardio),
                new StatValue(ExersiseType.Torso, torso),
                new StatValue(ExersiseType.Arms, arms),
                new StatValue(ExersiseType.Legs, legs)
            }.OrderByDescending(s => s.statValue).ToArray();
        }
    }
}

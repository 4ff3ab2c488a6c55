/*
 * Keeps three counters: completed quests by type, stat points by exercise type, and finished
 * exercises per exercise, estate type and tier. Each Add creates a missing entry on first use and
 * updates the existing one afterwards.
 */
using System.Collections.Generic;
using Data.Quests;

namespace Data
{
    /// <summary>
    /// Counters of what the visitors did: completed quests, stat points and finished exercises.
    /// </summary>
    public class StatisticsData
    {
        public class QuestsStatistics
        {
            public Dictionary<QuestType, int> completed = new Dictionary<QuestType, int>();

            public void Add(QuestType questType)
            {
                int count;
                // TryGetValue leaves count at 0 for a new type, so the first Add stores 1.
                completed.TryGetValue(questType, out count);
                completed[questType] = count + 1;
            }
        }

        public class StatsStatistics
        {
            public Dictionary<ExersiseType, int> points = new Dictionary<ExersiseType, int>();

            public void Add(ExersiseType type, int value)
            {
                int current;
                points.TryGetValue(type, out current);
                // The value is added as given, so 10 then 5 gives 15 and a negative value lowers
                // the total.
                points[type] = current + value;
            }
        }

        public class ExercisesStatistics
        {
            public struct Entry
            {
                public int exerciseId;
                public int estateTypeId;
                public int tier;
                public int count;
            }

            public List<Entry> entries = new List<Entry>();

            public void Add(int exerciseId, int estateTypeId, int tier)
            {
                // A linear search for an entry that matches exercise, estate type and tier; two
                // entries that differ only by tier are counted apart.
                int index = entries.FindIndex(e => e.exerciseId == exerciseId && e.estateTypeId == estateTypeId && e.tier == tier);
                if (index < 0)
                {
                    entries.Add(new Entry { exerciseId = exerciseId, estateTypeId = estateTypeId, tier = tier, count = 1 });
                }
                else
                {
                    // Entry is a struct, so the list hands back a copy. The copy is incremented
                    // and written back; without the write-back the stored count would stay
                    // unchanged.
                    Entry entry = entries[index];
                    entry.count++;
                    entries[index] = entry;
                }
            }
        }

        public QuestsStatistics quests = new QuestsStatistics();
        public StatsStatistics stats = new StatsStatistics();
        public ExercisesStatistics exercises = new ExercisesStatistics();
    }
}

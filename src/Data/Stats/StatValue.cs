namespace Data.Stats
{
    /// <summary>
    /// One stat of an exercise: statIndex is the ExersiseType as an int.
    /// </summary>
    public struct StatValue
    {
        public int statIndex;
        public int statValue;

        public StatValue(ExersiseType type, int value)
        {
            statIndex = (int)type;
            statValue = value;
        }
    }
}

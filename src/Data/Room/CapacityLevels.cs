namespace Data.Room
{
    /// <summary>
    /// The visitor capacity from a style level on; the table is sorted by rising level.
    /// </summary>
    public struct CapacityLevels
    {
        public int level;
        public int capacity;
    }
}

namespace Data.Room
{
    /// <summary>
    /// A style level reached below stylePoints; the table is sorted by rising stylePoints.
    /// </summary>
    public struct StyleCapacity
    {
        public int level;
        public int stylePoints;
    }
}

namespace Data.Sport
{
    /// <summary>
    /// A cooldown stack's count and its size.
    /// </summary>
    public struct CooldownStackInfo
    {
        public int count;
        public int stackSize;
    }
}

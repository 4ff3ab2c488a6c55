namespace Data.Sport
{
    /// <summary>
    /// The file is named CoolDawnStackInfo, but the type is CooldownStackInfo.
    /// </summary>
    public struct CooldownStackInfo
    {
        public int count;
        public int stackSize;
    }
}

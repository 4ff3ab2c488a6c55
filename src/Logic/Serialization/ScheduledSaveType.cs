namespace Logic.Serialization
{
    /// <summary>
    /// When a requested save is written.
    /// </summary>
    public enum ScheduledSaveType
    {
        SaveOnThisFrame,
        SaveSoon
    }
}

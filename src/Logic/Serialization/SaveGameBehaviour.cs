namespace Logic.Serialization
{
    /// <summary>
    /// Whether the game core writes the saves it schedules.
    /// </summary>
    public enum SaveGameBehaviour
    {
        Normal,
        Disabled
    }
}

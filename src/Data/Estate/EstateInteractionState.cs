namespace Data.Estate
{
    /// <summary>
    /// Whether a placed piece of equipment can be used by the player now.
    /// </summary>
    public enum EstateInteractionState
    {
        Available,
        Busy,
        Locked
    }
}

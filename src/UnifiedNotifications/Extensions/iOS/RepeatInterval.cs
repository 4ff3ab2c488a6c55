namespace UnifiedNotifications.Extensions.iOS
{
    /// <summary>
    /// How often an iOS notification repeats; None fires it once.
    /// </summary>
    public enum RepeatInterval
    {
        None,
        Minute,
        Hour,
        Day,
        Week,
        Month,
        Year
    }
}

namespace UnifiedNotifications.Extensions.iOS
{
    /// <summary>
    /// The calendar a repeating iOS notification counts its interval in.
    /// </summary>
    public enum CalendarIdentifier
    {
        Gregorian,
        ISO8601
    }
}

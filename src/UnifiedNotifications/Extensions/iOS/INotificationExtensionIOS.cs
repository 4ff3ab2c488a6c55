/*
 * Adds iOS action, badge and sound settings, with repetition set by a calendar and a
 * RepeatInterval value instead of a TimeSpan.
 */
namespace UnifiedNotifications.Extensions.iOS
{
    /// <summary>
    /// iOS-only settings of a local notification.
    /// </summary>
    public interface INotificationExtensionIOS : INotificationExtension
    {
        bool hasAction { get; set; }
        int applicationIconBadgeNumber { get; set; }
        string soundName { get; set; }
        CalendarIdentifier repeatCalendar { get; set; }
        RepeatInterval repeatInterval { get; set; }
    }
}

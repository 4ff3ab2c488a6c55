/*
 * Holds iOS-specific notification options as plain settable properties with no checks; the local
 * notification's extension lookup creates it on request.
 */
using UnifiedNotifications.Extensions.iOS;

namespace UnifiedNotifications.Private.Extensions
{
    public class NotificationExtensionIOS : INotificationExtensionIOS
    {
        public bool hasAction { get; set; }
        public int applicationIconBadgeNumber { get; set; }
        public string soundName { get; set; }
        public CalendarIdentifier repeatCalendar { get; set; }
        public RepeatInterval repeatInterval { get; set; }
    }
}

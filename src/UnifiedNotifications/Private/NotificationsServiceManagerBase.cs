using System;

namespace UnifiedNotifications.Private
{
    /// <summary>
    /// A platform's local-notification service; NotificationsManager picks the one for the
    /// platform.
    /// </summary>
    public abstract class NotificationsServiceManagerBase
    {
        public abstract void ScheduleLocalNotification(string id, DateTime when, ILocalNotification notification, bool cancelPrevious);
        public abstract void PresentLocalNotificationNow(string id, ILocalNotification notification);
        public abstract void CancelLocalNotification(string id, bool cancelPending, bool cancelShown);
        public abstract void ClearLocalNotifications(bool cancelPending, bool cancelShown);
    }
}

using System;
using UnifiedNotifications.Private;
using UnityEngine;

namespace UnifiedNotifications
{
    /// <summary>
    /// The game's entry to local notifications: creates them and hands them to the platform's
    /// service manager, chosen in Awake.
    /// </summary>
    public class NotificationsManager : MonoBehaviour
    {
        private NotificationsServiceManagerBase service;

        private void Awake()
        {
            service = CreateServiceManager();
        }

        /// <summary>
        /// Android is the only platform with a service manager here, so it is always the one chosen.
        /// </summary>
        private static NotificationsServiceManagerBase CreateServiceManager()
        {
            return new NotificationsServiceManagerAndroid();
        }

        public ILocalNotification CreateLocalNotification()
        {
            return new LocalNotification();
        }

        public void ScheduleLocalNotification(string id, DateTime when, ILocalNotification notification, bool cancelPrevious)
        {
            service.ScheduleLocalNotification(id, when, notification, cancelPrevious);
        }

        public void PresentLocalNotificationNow(string id, ILocalNotification notification)
        {
            service.PresentLocalNotificationNow(id, notification);
        }

        public void CancelLocalNotification(string id, bool cancelPending, bool cancelShown)
        {
            service.CancelLocalNotification(id, cancelPending, cancelShown);
        }

        public void ClearLocalNotifications(bool cancelPending, bool cancelShown)
        {
            service.ClearLocalNotifications(cancelPending, cancelShown);
        }
    }
}

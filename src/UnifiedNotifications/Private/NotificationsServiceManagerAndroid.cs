/*
 * Maps platform-neutral local notifications onto the Android local notification plugin. Scheduling
 * copies the title, message and sound settings into a native notification data object. When an
 * Android extension exists, it also copies the extension's options and takes the schedule mode and
 * repeat interval from it. A positive interval selects the repeating send overload, and anything
 * else sends once. Immediate presentation reuses scheduling with the current UTC time, and
 * cancellation hands off to the plugin.
 */
using System;
using Android.LocalNotifications;
using UnifiedNotifications.Extensions.Android;

namespace UnifiedNotifications.Private
{
    public class NotificationsServiceManagerAndroid : NotificationsServiceManagerBase
    {
        public override void ScheduleLocalNotification(string id, DateTime when, ILocalNotification notification, bool cancelPrevious)
        {
            // These defaults apply when the notification has no Android extension: no schedule
            // mode and a zero interval, which later selects the one-shot send.
            ScheduleMode scheduleMode = ScheduleMode.None;
            TimeSpan interval = TimeSpan.Zero;

            Android.LocalNotifications.NotificationData androidNotification = new Android.LocalNotifications.NotificationData(notification.title, notification.message);
            androidNotification.SetUseSound(notification.useSound);
            androidNotification.SetCustomSoundName(notification.customSoundName);

            // Passing false means scheduling never adds an empty extension to the caller's
            // notification.
            INotificationExtensionAndroid extension = notification.GetExtension<INotificationExtensionAndroid>(false);
            if (extension != null)
            {
                scheduleMode = extension.scheduleMode;
                interval = extension.repeatInterval;

                androidNotification.SetTicker(extension.ticker);
                androidNotification.SetSubText(extension.subText);
                androidNotification.SetProgressMax(extension.progressMax);
                androidNotification.SetProgressMax(extension.progressMax);
                androidNotification.SetProgress(extension.progress);
                androidNotification.SetProgressIndeterminate(extension.progressIndeterminate);
                androidNotification.SetGroup(extension.group);
                androidNotification.SetIsGroupSummary(extension.isGroupSummary);
                androidNotification.SetCategory(extension.category);
                androidNotification.SetAutoCancel(extension.autoCancel);
                androidNotification.SetLocalOnly(extension.localOnly);
                androidNotification.SetOngoing(extension.ongoing);
                androidNotification.SetOnlyAlertOnce(extension.onlyAlertOnce);
                androidNotification.SetPriority(extension.priority);
                androidNotification.SetShowWhen(extension.showWhen);
                androidNotification.SetWhenIsChronometer(extension.whenIsChronometer);
                androidNotification.SetChronometerCountdown(extension.chronometerCountdown);
                androidNotification.SetCustomWhenDate(extension.customWhenDate);
                androidNotification.SetCustomWhenChronometer(extension.customWhenChronometer);
                androidNotification.SetColor(extension.color);
                androidNotification.SetUseVibration(extension.useVibration);
                androidNotification.SetVibrationPattern(extension.vibrationPattern);
                androidNotification.SetUseLights(extension.useLights);
                androidNotification.SetLightsColor(extension.lightsColor);
                androidNotification.SetLightsOn(extension.lightsOn);
                androidNotification.SetLightsOff(extension.lightsOff);
                androidNotification.SetSmallIconResource(extension.smallIconResource);
                androidNotification.SetLargeIconResource(extension.largeIconResource);
                androidNotification.SetPerson(extension.person);
            }

            // Only a strictly positive interval repeats. For example, TimeSpan.Zero or minus one
            // minute takes the one-shot overload, while fifteen minutes takes the repeating
            // overload with that interval.
            if (interval <= TimeSpan.Zero)
                Android.LocalNotifications.LocalNotification.SendNotification(id, when, androidNotification, cancelPrevious, scheduleMode);
            else
                Android.LocalNotifications.LocalNotification.SendNotification(id, when, interval, androidNotification, cancelPrevious, scheduleMode);
        }

        public override void PresentLocalNotificationNow(string id, ILocalNotification notification)
        {
            // Schedules for the current UTC instant and always sets cancelPrevious, so the plugin
            // is told to cancel any earlier notification under this id.
            ScheduleLocalNotification(id, DateTime.UtcNow, notification, true);
        }

        public override void CancelLocalNotification(string id, bool cancelPending, bool cancelShown)
        {
            // Passes the id and both flags through unchanged, so the plugin decides which pending
            // or shown notifications match.
            Android.LocalNotifications.LocalNotification.CancelNotification(id, cancelPending, cancelShown);
        }

        public override void ClearLocalNotifications(bool cancelPending, bool cancelShown)
        {
            if (cancelShown)
                Android.LocalNotifications.LocalNotification.CancelAllShownNotifications();
        }
    }
}

/*
 * Android-only notification options a caller sets through the extension interface. They cover
 * scheduling and repeat interval, texts, a progress bar, grouping and category, alert and cancel
 * behaviour, priority, time display, colour, vibration, lights, icons and a person. ScheduleMode
 * comes from Android.LocalNotifications, and colours are Unity Colors.
 */
using System;
using Android.LocalNotifications;
using UnityEngine;

namespace UnifiedNotifications.Extensions.Android
{
    /// <summary>
    /// Android-only settings of a local notification; a positive repeatInterval makes it repeat.
    /// </summary>
    public interface INotificationExtensionAndroid : INotificationExtension
    {
        ScheduleMode scheduleMode { get; set; }
        TimeSpan repeatInterval { get; set; }
        string ticker { get; set; }
        string subText { get; set; }
        int progressMax { get; set; }
        int progress { get; set; }
        bool progressIndeterminate { get; set; }
        string group { get; set; }
        bool isGroupSummary { get; set; }
        string category { get; set; }
        bool autoCancel { get; set; }
        bool localOnly { get; set; }
        bool ongoing { get; set; }
        bool onlyAlertOnce { get; set; }
        int priority { get; set; }
        bool showWhen { get; set; }
        bool whenIsChronometer { get; set; }
        bool chronometerCountdown { get; set; }
        DateTime? customWhenDate { get; set; }
        DateTime? customWhenChronometer { get; set; }
        Color color { get; set; }
        bool useVibration { get; set; }
        long[] vibrationPattern { get; set; }
        bool useLights { get; set; }
        Color lightsColor { get; set; }
        int lightsOn { get; set; }
        int lightsOff { get; set; }
        string smallIconResource { get; set; }
        string largeIconResource { get; set; }
        string person { get; set; }
    }
}

/*
 * Implements every INotificationExtensionAndroid member as a plain auto-property with no checks or
 * conversion. Values are kept exactly as set, and unset ones keep the C# defaults: zero, false,
 * null, TimeSpan.Zero and an all-zero Color.
 */
using System;
using Android.LocalNotifications;
using UnifiedNotifications.Extensions.Android;
using UnityEngine;

namespace UnifiedNotifications.Private.Extensions
{
    /// <summary>
    /// Plain settings holder created by LocalNotification.GetExtension, the Android sibling of
    /// NotificationExtensionIOS.
    /// </summary>
    public class NotificationExtensionAndroid : INotificationExtensionAndroid
    {
        public ScheduleMode scheduleMode { get; set; }
        /// <summary>
        /// Defaults to TimeSpan.Zero, which is not positive, so a new extension doesn't repeat
        /// unless this is set.
        /// </summary>
        public TimeSpan repeatInterval { get; set; }
        public string ticker { get; set; }
        public string subText { get; set; }
        public int progressMax { get; set; }
        public int progress { get; set; }
        public bool progressIndeterminate { get; set; }
        public string group { get; set; }
        public bool isGroupSummary { get; set; }
        public string category { get; set; }
        public bool autoCancel { get; set; }
        public bool localOnly { get; set; }
        public bool ongoing { get; set; }
        public bool onlyAlertOnce { get; set; }
        public int priority { get; set; }
        public bool showWhen { get; set; }
        public bool whenIsChronometer { get; set; }
        public bool chronometerCountdown { get; set; }
        public DateTime? customWhenDate { get; set; }
        public DateTime? customWhenChronometer { get; set; }
        /// <summary>
        /// An unset Color has all four components at zero.
        /// </summary>
        public Color color { get; set; }
        public bool useVibration { get; set; }
        /// <summary>
        /// Stays null until set. The array is stored by reference, so later changes to it are seen
        /// through this property.
        /// </summary>
        public long[] vibrationPattern { get; set; }
        public bool useLights { get; set; }
        public Color lightsColor { get; set; }
        public int lightsOn { get; set; }
        public int lightsOff { get; set; }
        public string smallIconResource { get; set; }
        public string largeIconResource { get; set; }
        public string person { get; set; }
    }
}

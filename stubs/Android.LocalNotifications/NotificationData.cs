// Stands in for the Android local-notification plugin: the content and look of one notification,
// held as set (there is no Android notification builder here).
using System;
using UnityEngine;

namespace Android.LocalNotifications
{
    public class NotificationData
    {
        public string title { get; private set; }
        public string message { get; private set; }
        public bool useSound { get; private set; }
        public string customSoundName { get; private set; }
        public string ticker { get; private set; }
        public string subText { get; private set; }
        public int progressMax { get; private set; }
        public int progress { get; private set; }
        public bool progressIndeterminate { get; private set; }
        public string group { get; private set; }
        public bool isGroupSummary { get; private set; }
        public string category { get; private set; }
        public bool autoCancel { get; private set; }
        public bool localOnly { get; private set; }
        public bool ongoing { get; private set; }
        public bool onlyAlertOnce { get; private set; }
        public int priority { get; private set; }
        public bool showWhen { get; private set; }
        public bool whenIsChronometer { get; private set; }
        public bool chronometerCountdown { get; private set; }
        public DateTime? customWhenDate { get; private set; }
        public DateTime? customWhenChronometer { get; private set; }
        public Color color { get; private set; }
        public bool useVibration { get; private set; }
        public long[] vibrationPattern { get; private set; }
        public bool useLights { get; private set; }
        public Color lightsColor { get; private set; }
        public int lightsOn { get; private set; }
        public int lightsOff { get; private set; }
        public string smallIconResource { get; private set; }
        public string largeIconResource { get; private set; }
        public string person { get; private set; }

        public NotificationData(string title, string message)
        {
            this.title = title;
            this.message = message;
        }

        public void SetUseSound(bool value)
        {
            useSound = value;
        }

        public void SetCustomSoundName(string value)
        {
            customSoundName = value;
        }

        public void SetTicker(string value)
        {
            ticker = value;
        }

        public void SetSubText(string value)
        {
            subText = value;
        }

        public void SetProgressMax(int value)
        {
            progressMax = value;
        }

        public void SetProgress(int value)
        {
            progress = value;
        }

        public void SetProgressIndeterminate(bool value)
        {
            progressIndeterminate = value;
        }

        public void SetGroup(string value)
        {
            group = value;
        }

        public void SetIsGroupSummary(bool value)
        {
            isGroupSummary = value;
        }

        public void SetCategory(string value)
        {
            category = value;
        }

        public void SetAutoCancel(bool value)
        {
            autoCancel = value;
        }

        public void SetLocalOnly(bool value)
        {
            localOnly = value;
        }

        public void SetOngoing(bool value)
        {
            ongoing = value;
        }

        public void SetOnlyAlertOnce(bool value)
        {
            onlyAlertOnce = value;
        }

        public void SetPriority(int value)
        {
            priority = value;
        }

        public void SetShowWhen(bool value)
        {
            showWhen = value;
        }

        public void SetWhenIsChronometer(bool value)
        {
            whenIsChronometer = value;
        }

        public void SetChronometerCountdown(bool value)
        {
            chronometerCountdown = value;
        }

        public void SetCustomWhenDate(DateTime? value)
        {
            customWhenDate = value;
        }

        public void SetCustomWhenChronometer(DateTime? value)
        {
            customWhenChronometer = value;
        }

        public void SetColor(Color value)
        {
            color = value;
        }

        public void SetUseVibration(bool value)
        {
            useVibration = value;
        }

        public void SetVibrationPattern(long[] value)
        {
            vibrationPattern = value;
        }

        public void SetUseLights(bool value)
        {
            useLights = value;
        }

        public void SetLightsColor(Color value)
        {
            lightsColor = value;
        }

        public void SetLightsOn(int value)
        {
            lightsOn = value;
        }

        public void SetLightsOff(int value)
        {
            lightsOff = value;
        }

        public void SetSmallIconResource(string value)
        {
            smallIconResource = value;
        }

        public void SetLargeIconResource(string value)
        {
            largeIconResource = value;
        }

        public void SetPerson(string value)
        {
            person = value;
        }
    }
}

// Stands in for the Android local-notification plugin and the device's alarm service: keeps the
// scheduled (one-shot and repeating) and shown notifications in memory. A notification whose time
// has come is shown when the lists are next read; a repeating one stays scheduled for its next time.
using System;
using System.Collections.Generic;

namespace Android.LocalNotifications
{
    public static class LocalNotification
    {
        public class Entry
        {
            public string id;
            public DateTime when;
            public TimeSpan interval;
            public NotificationData data;
            public ScheduleMode mode;
        }

        private static readonly List<Entry> pendingList = new List<Entry>();
        private static readonly List<Entry> shownList = new List<Entry>();

        public static IList<Entry> pending
        {
            get { ShowDue(); return pendingList.AsReadOnly(); }
        }

        public static IList<Entry> shown
        {
            get { ShowDue(); return shownList.AsReadOnly(); }
        }

        public static void SendNotification(string id, DateTime when, NotificationData data, bool cancelPrevious, ScheduleMode mode)
        {
            SendNotification(id, when, TimeSpan.Zero, data, cancelPrevious, mode);
        }

        public static void SendNotification(string id, DateTime when, TimeSpan interval, NotificationData data, bool cancelPrevious, ScheduleMode mode)
        {
            if (cancelPrevious)
                pendingList.RemoveAll(e => e.id == id);
            pendingList.Add(new Entry { id = id, when = ToUtc(when), interval = interval, data = data, mode = mode });
        }

        public static void CancelNotification(string id, bool cancelPending, bool cancelShown)
        {
            if (cancelPending)
                pendingList.RemoveAll(e => e.id == id);
            if (cancelShown)
                shownList.RemoveAll(e => e.id == id);
        }

        public static void CancelAllShownNotifications()
        {
            shownList.Clear();
        }

        private static void ShowDue()
        {
            var now = DateTime.UtcNow;
            foreach (var e in pendingList.ToArray())
            {
                if (e.when > now)
                    continue;
                // A shown notification is replaced by a newer one with its id.
                shownList.RemoveAll(x => x.id == e.id);
                shownList.Add(new Entry { id = e.id, when = e.when, interval = e.interval, data = e.data, mode = e.mode });
                if (e.interval > TimeSpan.Zero)
                {
                    while (e.when <= now)
                        e.when += e.interval;
                }
                else
                {
                    pendingList.Remove(e);
                }
            }
        }

        private static DateTime ToUtc(DateTime when)
        {
            return when.Kind == DateTimeKind.Utc ? when : when.ToUniversalTime();
        }
    }
}

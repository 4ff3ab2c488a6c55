using System;

namespace View
{
    /// <summary>
    /// Formats remaining times for the UI. Times are rounded up to whole seconds, so a timer reads
    /// 00:01 until it is done; a negative time reads as zero.
    /// </summary>
    public static class PrintHelper
    {
        /// <summary>
        /// "h:mm:ss" from one hour up (hours keep counting past a day), else "mm:ss".
        /// </summary>
        public static string GetTimeString(TimeSpan time)
        {
            time = WholeSeconds(time);
            if (time.TotalHours >= 1)
                return string.Format("{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
            return string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
        }

        /// <summary>
        /// The two largest units: "2d 3h", "1h 5m", "4m 30s", or "45s".
        /// </summary>
        public static string GetShortTimeString(TimeSpan time)
        {
            time = WholeSeconds(time);
            if (time.Days > 0)
                return string.Format("{0}d {1}h", time.Days, time.Hours);
            if (time.Hours > 0)
                return string.Format("{0}h {1}m", time.Hours, time.Minutes);
            if (time.Minutes > 0)
                return string.Format("{0}m {1}s", time.Minutes, time.Seconds);
            return string.Format("{0}s", time.Seconds);
        }

        private static TimeSpan WholeSeconds(TimeSpan time)
        {
            return time <= TimeSpan.Zero ? TimeSpan.Zero : TimeSpan.FromSeconds(Math.Ceiling(time.TotalSeconds));
        }
    }
}

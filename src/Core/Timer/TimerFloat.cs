/*
 * TimeHelper gives a seconds clock that starts at Unity's realtimeSinceStartup at class setup and
 * then moves with elapsed UTC wall-clock time, never dropping below its starting value. TimerFloat
 * keeps an end time on that clock and works out remaining seconds, seconds passed and progress
 * ratio from it when read. Only secondsTotal and secondsToFinish are serialized; on load the
 * secondsToFinish setter rebuilds the end time from the current clock, so the countdown resumes
 * from the saved remaining time.
 */
using Newtonsoft.Json;
using System;

namespace Core.Timer
{
    public static class TimeHelper
    {
        private class Context
        {
            public float    initialTimeAfterStartup;
            public DateTime initialDateTime;

            public Context(float initialTimeAfterStartup, DateTime initialDateTime)
            {
                this.initialTimeAfterStartup = initialTimeAfterStartup;
                this.initialDateTime         = initialDateTime;
            }
        }

        /// <summary>
        /// Captures the Unity startup time and UTC at the same moment so later readings can add
        /// wall-clock elapsed time to that base.
        /// </summary>
        private static Context context = new Context(UnityEngine.Time.realtimeSinceStartup, DateTime.UtcNow);

        // Makes the capture run before the first reading starts, not at its first use of context
        // after taking "now", which logged a false backwards jump on the first reading.
        static TimeHelper()
        {
        }

        public static float realtimeSinceStartup
        {
            get
            {
                var now          = DateTime.UtcNow;
                var totalSeconds = (now - context.initialDateTime).TotalSeconds;

                if (totalSeconds < 0d)
                {
                    UnityEngine.Debug.LogWarningFormat("Time jumped backwards! Initial date: {0}, Current date: {1}, delta: {2}. Will use zero delta", context.initialDateTime, now, totalSeconds);
                }

                // Example: a base of 12.0 and 30 s of UTC time later gives 42.0; if the system
                // clock moved back, the negative delta is clamped and 12.0 is returned.
                return context.initialTimeAfterStartup + Math.Max(0f, (float)totalSeconds);
            }
        }
    }

    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class TimerFloat : IComparable<TimerFloat>
    {

        [JsonProperty("secondsTotal")]
        public float secondsTotal { get; private set; }

        /// <summary>
        /// Serialized as remaining seconds rather than the end time, because the end time only
        /// means something on the clock of the current run.
        /// </summary>
        [JsonProperty("secondsToFinish")]
        public float secondsToFinish { get { return SecondsToFinish(); } set { SetSecondsToFinish(value); } }

        [JsonIgnore]
        public float    timeEnd { get; private set; }
        [JsonIgnore]
        public float    secondsPassed { get { return SecondsPassed(); } }
        [JsonIgnore]
        public float    ratio { get { return Ratio(); } }
        [JsonIgnore]
        public float    timeNow { get { return TimeHelper.realtimeSinceStartup; } }
        [JsonIgnore]
        public TimeSpan timeSpan { get { return GetTimeSpan(); } }
        [JsonIgnore]
        public string   printHelper { get { return GetPrintHelper(); } }

        public TimerFloat(float secondsTotal)
        {
            this.secondsTotal   = secondsTotal;
            // The end time sits on the TimeHelper clock, so remaining time is the end minus the
            // current clock value.
            timeEnd             = secondsTotal + TimeHelper.realtimeSinceStartup;
        }

        public void FastForward(float seconds)
        {
            // Example: total 100 started at 10 ends at 110; at clock 50, FastForward(30) moves the
            // end to 80, leaving 30 seconds.
            timeEnd -= seconds;
            Normalize();
        }

        public void Complete()
        {
            // Moves the end back by the full total, so a timer started at or before now reads 0
            // remaining.
            FastForward(secondsTotal);
        }

        public void dbgInc()
        {
            // Shifts the end by 5% of the total without Normalize, so dbgDec can push remaining
            // above the total until the next Normalize.
            timeEnd -= secondsTotal * 0.05f;
        }

        public void dbgDec()
        {
            timeEnd += secondsTotal * 0.05f;
        }

        public void dbgOneMinuteLeft()
        {
            // Total is set first so the new remaining time of 60 fits inside it.
            secondsTotal        = 60f;
            secondsToFinish     = 60f;
        }

        public int CompareTo(TimerFloat other)
        {
            // Timers that finish sooner sort first.
            return secondsToFinish.CompareTo(other.secondsToFinish);
        }

        private void Normalize()
        {
            var val = secondsTotal - secondsToFinish;

            // Remaining time is never below zero, so this branch fires only when remaining exceeds
            // the total; it then resets the end time to now plus the total.
            if (val < 0)
                secondsToFinish = secondsTotal;
            else if (val > secondsTotal)
                secondsToFinish = 0;
        }

        private float SecondsToFinish()
        {
            // Clamped so a finished timer reads 0 instead of a negative number.
            var val = timeEnd - timeNow;

            return val > 0 ? val : 0;
        }

        private void SetSecondsToFinish(float seconds)
        {
            if (seconds > 0)
            {
                timeEnd = seconds + timeNow;
            }
            else if (seconds == 0)
            {
                timeEnd = timeNow;
            }
            else
            {
                // Negative input is logged and treated as zero, ending the timer now.
                UnityEngine.Debug.LogError("TimerFloat:SetSecondsToFinish wrong value");
                timeEnd = timeNow;
            }
        }

        private float SecondsPassed()
        {
            Normalize();

            return secondsTotal - secondsToFinish;
        }

        private float Ratio()
        {
            // A zero total returns 0 instead of dividing by zero.
            if (secondsTotal == 0)
            {
                UnityEngine.Debug.Log("TimerFloat: secondsTotal = 0");
                return 0;
            }
            else
            {
                Normalize();
                // Example: total 100 with 25 remaining gives 75 passed and a ratio of 0.75.
                return (secondsPassed / secondsTotal);
            }
        }

        private TimeSpan GetTimeSpan()
        {
            Normalize();

            // The span is built from remaining time after Normalize, so it never exceeds the
            // total.
            return TimeSpan.FromSeconds(secondsToFinish);
        }

        private string GetPrintHelper()
        {
            return View.PrintHelper.GetTimeString(timeSpan);
        }
    }
}

using System;

namespace Logic.Quests.DailyBonus
{
    /// <summary>
    /// Day counter of the daily bonus: a day accepted and followed by the next day moves the
    /// counter on; a missed day, or a day not accepted, starts again from the first.
    /// </summary>
    public class DailyBonusLogic
    {
        public class State
        {
            public int currentDay = 1;
            public bool accepedByUser;
            public DateTime lastDay;
        }

        private readonly State state;
        private readonly Func<int> playerLevel;
        private readonly int availableFromLevel;

        public DailyBonusLogic(State state, Func<int> playerLevel, int availableFromLevel)
        {
            this.state = state;
            this.playerLevel = playerLevel;
            this.availableFromLevel = availableFromLevel;
        }

        public int currentDay => state.currentDay;
        public bool accepedByUser => state.accepedByUser;

        public bool IsAvailableByLevel()
        {
            return playerLevel() >= availableFromLevel;
        }

        /// <summary>
        /// Moves to the day of the given local time; true when a new day began.
        /// </summary>
        public bool CheckNewDay(DateTime now)
        {
            if (state.lastDay == default(DateTime)) state.lastDay = now.Date;
            var days = (now.Date - state.lastDay).Days;
            if (days <= 0) return false;
            state.currentDay = days == 1 && state.accepedByUser ? state.currentDay + 1 : 1;
            state.accepedByUser = false;
            state.lastDay = now.Date;
            return true;
        }
    }
}

using UnityEngine;

namespace Data
{
    /// <summary>
    /// Fitbucks prices that depend on the time left.
    /// </summary>
    public static class DynamicPrice
    {
        /// <summary>
        /// Free while no more than the free skip time is left, otherwise as GetSkipCostNoFree.
        /// </summary>
        public static int GetSkipCost(int seconds)
        {
            if (seconds <= DataTables.instance.balanceData.Equipment.exerciseFreeSkipTime)
            {
                return 0;
            }
            return GetSkipCostNoFree(seconds);
        }

        /// <summary>
        /// One fitbuck per started skipSecondsPerFitbuck seconds, at least one.
        /// </summary>
        public static int GetSkipCostNoFree(int seconds)
        {
            return Mathf.Max(1, Mathf.CeilToInt(seconds / DataTables.instance.balanceData.Prices.skipSecondsPerFitbuck));
        }
    }
}

using System.Linq;
using UnityEngine;

namespace Core.Analytics
{
    /// <summary>
    /// The game's analytics events; each one is written to the log.
    /// </summary>
    public class Analytics
    {
        /// <summary>
        /// What money was spent on or earned from, for money events.
        /// </summary>
        public struct MoneyInfo
        {
            public string itemType;
            public string itemId;

            public MoneyInfo(string itemType, string itemId)
            {
                this.itemType = itemType;
                this.itemId = itemId;
            }
        }

        public void GameEvent(string eventName)
        {
            Debug.LogFormat("Analytics: {0}", eventName);
        }

        public void GameEvent(string eventName, string paramName, string paramValue)
        {
            Debug.LogFormat("Analytics: {0} ({1}: {2})", eventName, paramName, paramValue);
        }

        /// <summary>
        /// An event with any number of parameters; null means none.
        /// </summary>
        public void DetailGameEvent(string eventName, params GameEventParam[] parameters)
        {
            string details = parameters == null ? string.Empty : string.Join(", ", parameters.Select(p => p.name + ": " + p.value));
            Debug.LogFormat("Analytics: {0} ({1})", eventName, details);
        }

        /// <summary>
        /// Something of the given kind was bought or earned, amount times, for the given item.
        /// </summary>
        public void AddMoneyEvent(string currency, int amount, string itemType, string itemId)
        {
            Debug.LogFormat("Analytics: money {0} x{1} for {2} {3}", currency, amount, itemType, itemId);
        }
    }
}

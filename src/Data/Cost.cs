using System.Collections.Generic;
using Data.PlayerProfile;
using UnityEngine;

namespace Data
{
    /// <summary>
    /// A price: coins or fitbucks (value), resources, or resources with coins.
    /// </summary>
    public class Cost
    {
        public enum CostType
        {
            CoinsOnly,
            BucksOnly,
            ResourcesOnly,
            ResourcesAndCoins
        }

        // Indices of the currency icons in GUICollections.commonIcons.
        private const int coinsIconIndex = 0;
        private const int bucksIconIndex = 1;

        public CostType type;
        public int value;
        public Dictionary<ResourceType, int> resources = new Dictionary<ResourceType, int>();

        public string valueString
        {
            get { return value.ToString(); }
        }

        public Cost()
        {
        }

        public Cost(CostType type, int value)
        {
            this.type = type;
            this.value = value;
        }

        public void AddResource(ResourceType resource, int count)
        {
            int current;
            resources.TryGetValue(resource, out current);
            resources[resource] = current + count;
        }

        /// <summary>
        /// The fitbucks that replace the given coins, rounded up.
        /// </summary>
        public static int CoinsToFitBucks(int coins)
        {
            return Mathf.CeilToInt(coins / (float)DataTables.instance.balanceData.Prices.coinsPerFitbuck);
        }

        /// <summary>
        /// The fitbucks price of one unit of a resource; 0 for a resource the tables do not sell.
        /// </summary>
        public static int RecourcePriceInFitbucks(ResourceType resource)
        {
            BalanceData.StorageBalance.StorageResource info;
            return DataTables.instance.balanceData.Storage.Resources.TryGetValue(resource, out info) ? info.shop.bucks : 0;
        }

        public static Sprite GetSpriteCoins()
        {
            return global::Core.Assets.SingletonResource<View.UI.GUICollections>.instance.commonIcons.array[coinsIconIndex];
        }

        public static Sprite GetSpriteBucks()
        {
            return global::Core.Assets.SingletonResource<View.UI.GUICollections>.instance.commonIcons.array[bucksIconIndex];
        }
    }
}

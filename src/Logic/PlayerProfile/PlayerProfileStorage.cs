/*
 * Reads and changes resource counts in a StorageData fetched through the data delegate on every
 * call, and takes its capacity from the levels delegate, so it keeps no state of its own. Besides
 * counting, adding and removing, it prices shortfalls in fitbucks for
 * LogicPlayerProfile.SpendMoney.
 */
using System;
using System.Linq;
using Data;
using Data.PlayerProfile;
using UnityEngine;

namespace Logic.PlayerProfile
{
    /// <summary>
    /// The resource storage over its saved data; its capacity comes from the storage levels.
    /// </summary>
    public class PlayerProfileStorage : IPlayerProfileStorage
    {
        private readonly Func<StorageData> data;
        private readonly Func<StorageCapacity[]> levels;

        public PlayerProfileStorage(Func<StorageData> data, Func<StorageCapacity[]> levels)
        {
            this.data = data;
            this.levels = levels;
        }

        public int capacity
        {
            get
            {
                var table = levels();
                if (table == null || table.Length == 0)
                    return 0;
                // The level is clamped into the table; e.g. with 4 entries, level 7 uses index 3
                // and level -1 uses index 0.
                return table[Mathf.Clamp(data().level, 0, table.Length - 1)].capacity;
            }
        }

        public int countTotal
        {
            // Sums every resource type; an empty storage gives 0.
            get { return data().resources.Values.Sum(); }
        }

        public int GetResourcesCount(ResourceType resource)
        {
            int count;
            // An absent resource leaves count at its default, 0.
            data().resources.TryGetValue(resource, out count);
            return count;
        }

        public Cost GetExtraBucksPrice(Cost cost)
        {
            int bucks = 0;
            foreach (var res in cost.resources)
            {
                // Only shortfalls are priced; a surplus of one resource does not offset another.
                // E.g. need 5, have 3: 2 × that resource's price.
                int missing = res.Value - GetResourcesCount(res.Key);
                if (missing > 0)
                    bucks += Cost.RecourcePriceInFitbucks(res.Key) * missing;
            }
            return new Cost(Cost.CostType.BucksOnly, bucks);
        }

        /// <summary>
        /// The fitbucks for the whole cost when its resources are bought rather than taken from
        /// the storage, plus the coins the player lacks.
        /// </summary>
        public int GetBucksForMissing(Cost cost, int coins)
        {
            int bucks = GetExtraBucksPrice(cost).value;
            // Only the coins the player lacks are converted; the coins held cover the rest.
            if (cost.type == Cost.CostType.ResourcesAndCoins && cost.value > coins)
                bucks += Cost.CoinsToFitBucks(cost.value - coins);
            return bucks;
        }

        public void Remove(Cost cost)
        {
            foreach (var res in cost.resources)
                data().resources[res.Key] = Math.Max(0, GetResourcesCount(res.Key) - res.Value);
        }

        public void Add(ResourceType resource, int amount)
        {
            // No capacity check here; LogicPlayerProfile.AddResource clips the amount first.
            data().resources[resource] = GetResourcesCount(resource) + amount;
        }

        public bool HasAll(Cost cost)
        {
            // A cost without resources counts as fully covered.
            return cost.resources.All(res => GetResourcesCount(res.Key) >= res.Value);
        }
    }
}

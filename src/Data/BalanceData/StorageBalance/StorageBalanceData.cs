/*
 * Maps each resource type to its storage entry, starting as an empty map.
 */
using System.Collections.Generic;
using Data.PlayerProfile;

namespace Data.BalanceData.StorageBalance
{
    public class StorageBalanceData
    {
        public Dictionary<ResourceType, StorageResource> Resources = new Dictionary<ResourceType, StorageResource>();
    }
}

using System.Collections.Generic;

namespace Data.PlayerProfile
{
    /// <summary>
    /// The resources in the player's storage and the storage's upgrade level.
    /// </summary>
    public class StorageData
    {
        public int level;
        public Dictionary<ResourceType, int> resources = new Dictionary<ResourceType, int>();
    }
}

using Data;
using Data.PlayerProfile;

namespace Logic.PlayerProfile
{
    /// <summary>
    /// The player's storage of resources: what it holds and how much it takes.
    /// </summary>
    public interface IPlayerProfileStorage
    {
        /// <summary>
        /// How many resources in all the storage takes at its level.
        /// </summary>
        int capacity { get; }

        /// <summary>
        /// How many resources in all it holds.
        /// </summary>
        int countTotal { get; }

        int GetResourcesCount(ResourceType resource);

        /// <summary>
        /// The fitbucks that stand in for the part of the cost the player lacks: the missing
        /// resources at their shop price and, for a cost with coins, the missing coins.
        /// </summary>
        Cost GetExtraBucksPrice(Cost cost);
    }
}

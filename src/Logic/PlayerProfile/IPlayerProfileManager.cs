using Data;
using Data.PlayerProfile;
using MoneyInfo = Core.Analytics.Analytics.MoneyInfo;

namespace Logic.PlayerProfile
{
    /// <summary>
    /// The player's profile: level, money and the resource storage.
    /// </summary>
    public interface IPlayerProfileManager
    {
        int level { get; }
        int coins { get; }
        int fitBucks { get; }
        IPlayerProfileStorage storage { get; }

        /// <summary>
        /// Pays the cost if the player has enough; with useBucksForResources the resources of the
        /// cost (and missing coins) are paid in fitbucks instead. False changes nothing.
        /// </summary>
        bool SpendMoney(Cost cost, MoneyInfo analytic, bool useBucksForResources = false);

        void AddCoins(int amount, MoneyInfo analytic);

        /// <summary>
        /// Adds the resources that fit in the storage; returns false (and reports the full
        /// storage) when not all of them fit.
        /// </summary>
        bool AddResource(ResourceType resource, int amount, MoneyInfo analytic);
    }
}

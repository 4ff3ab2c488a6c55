using Data.PlayerProfile;

namespace Data.BalanceData.StorageBalance
{
    /// <summary>
    /// A resource the storage can hold: its category (for example "Juice") and shop price.
    /// </summary>
    public class StorageResource
    {
        public string category;
        public bool disabled;
        public ResourceShopInfo shop;
    }
}

/*
 * Shop information for a resource, holding a single bucks amount.
 */
namespace Data.PlayerProfile
{
    public struct ResourceShopInfo
    {
        public int bucks;
    }
}

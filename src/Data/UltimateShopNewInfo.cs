/*
 * Identifies a shop item by its kind and its numeric id.
 */
namespace Data
{
    public struct UltimateShopNewInfo
    {
        public UltimateShopItemType type;
        public int id;
    }
}

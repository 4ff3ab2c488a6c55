/*
 * Shop item kinds in building, sport building, and resource groups, with None as zero.
 */
namespace Data
{
    public enum UltimateShopItemType
    {
        None,

        // Building
        Equip,
        Interior,
        Decor,

        // Sport building
        SportEquip,
        SportResources,

        // Resource
        Bank,
    };
}

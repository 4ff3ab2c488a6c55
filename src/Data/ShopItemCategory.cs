/*
 * Shop item categories numbered from zero, with UNKNOWN as the last value.
 */
namespace Data
{
    public enum ShopItemCategory
    {
        EQUIPMENTS = 0,
        DECORS,
        PAINTS,
        BANK,
        ADVERTISEMENT,
        SPORT_EQUIPMENTS,
        UNKNOWN
    }
}

/*
 * Badge marker for bank items, with None as the default value.
 */
namespace Data
{
    public enum BankBadgeType
    {
        None,
        Best,
        Popular
    }
}

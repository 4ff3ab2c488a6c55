/*
 * Callback reporting the outcome of a purchase verification request as one status.
 */
namespace Core.Network.Core
{
    public delegate void OnPurchaseVerificationComplete(PurchaseVerificationStatus status);

    public enum PurchaseVerificationStatus
    {
        OK,
        Invalid,
        Failed
    }
}

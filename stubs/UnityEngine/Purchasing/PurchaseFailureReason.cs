/*
 * Stand-in for Unity IAP's PurchaseFailureReason, with the reason the stand-in store gives.
 */
namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }
}

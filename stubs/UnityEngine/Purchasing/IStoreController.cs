/*
 * Stand-in for Unity IAP's IStoreController: starts a purchase by product id.
 */
namespace UnityEngine.Purchasing
{
    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }
}

/*
 * Stand-in for Unity IAP's PurchaseEventArgs: the product a completed purchase delivered.
 */
namespace UnityEngine.Purchasing
{
    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        public PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }
}

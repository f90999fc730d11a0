/*
 * How many times the player bought one store product.
 */

namespace QUARENEX.Business
{
    public class UserStoreProduct
    {
        public int StoreProductId { get; set; }
        public int PurchaseCount { get; set; }
    }
}

/*
 * Stand-in for Unity IAP's UnityPurchasing: starts the stand-in store, which reports itself ready
 * at once.
 */
namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder.Products);
            listener.OnInitialized(store, store);
        }
    }
}

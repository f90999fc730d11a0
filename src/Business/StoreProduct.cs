/*
 * A product of the in-game store from the config: where it shows, its reward group, price type and
 * cost, and store SKU.
 */

namespace QUARENEX.Business
{
    public class StoreProduct
    {
        public int StoreProductId { get; set; }
        public string Icon { get; set; }
        public string StoreType { get; set; }
        public bool IPadShow { get; set; }
        public bool IPhoneShow { get; set; }
        public int Order { get; set; }
        public int RewardGroup { get; set; }
        public int ProductDuration { get; set; }
        public string PurchaseType { get; set; }
        public float PurchaseCost { get; set; }
        public string Sku { get; set; }
        public int BundleDuration { get; set; }
        public string BundleValue { get; set; }
    }
}

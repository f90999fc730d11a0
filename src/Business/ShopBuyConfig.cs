/*
 * An ingredient offer for a shop slot from the config: slot, diner level range, ingredient,
 * quantity, price and draw weight.
 */

namespace QUARENEX.Business
{
    public class ShopBuyConfig
    {
        public int ShopBuyConfigId { get; set; }
        public int Slot { get; set; }
        public int StartDinerLevel { get; set; }
        public int EndDinerLevel { get; set; }
        public int IngredientId { get; set; }
        public int Quantity { get; set; }
        public string UnlockType { get; set; }
        public int UnlockRequireAmount { get; set; }
        public float Weight { get; set; }
    }
}

/*
 * One shop slot's current offer and state, with the offer (null when none) and the slot config
 * rows.
 */

namespace QUARENEX.Business
{
    public class UserShopSlot
    {
        public int UserShopSlotId { get; set; }
        public int Slot { get; set; }
        public bool IsUnlocked { get; set; }
        public int ShopBuyConfigId { get; set; }
        public bool Purchased { get; set; }
        public float PriceModifier { get; set; }
        public ShopBuyConfig ShopBuyConfig { get; set; }
        public ShopSlot ShopSlot { get; set; }
    }
}

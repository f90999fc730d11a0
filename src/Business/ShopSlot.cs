/*
 * A shop slot from the config and the diner level that unlocks it.
 */

namespace QUARENEX.Business
{
    public class ShopSlot
    {
        public int ShopSlotId { get; set; }
        public int Slot { get; set; }
        public int UnlockDinerLevel { get; set; }
    }
}

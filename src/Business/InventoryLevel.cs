/*
 * An ingredient storage level from the config: its capacity and upgrade price.
 */

namespace QUARENEX.Business
{
    public class InventoryLevel
    {
        public int Level { get; set; }
        public int Count { get; set; }
        public string UpgradeCurrencyType { get; set; }
        public int UpgradeCurrencyAmount { get; set; }
    }
}

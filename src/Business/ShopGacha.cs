/*
 * A shop gacha kind from the config: its steps and the retry price.
 */

namespace QUARENEX.Business
{
    public class ShopGacha
    {
        public int ShopGachaId { get; set; }
        public int Step { get; set; }
        public string RetryCurrencyType { get; set; }
        public int RetryCurrencyAmount { get; set; }
        public int RetryStep { get; set; }
    }
}

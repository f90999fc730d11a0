/*
 * A currency bonus that can appear on a shop gacha board, by diner level range and weight.
 */

namespace QUARENEX.Business
{
    public class ShopGachaBonus
    {
        public int ShopGachaBonusId { get; set; }
        public int ShopGachaId { get; set; }
        public int StartDinerLevel { get; set; }
        public int EndDinerLevel { get; set; }
        public string CurrencyType1 { get; set; }
        public int CurrencyAmount1 { get; set; }
        public string CurrencyType2 { get; set; }
        public int CurrencyAmount2 { get; set; }
        public float Weight { get; set; }
    }
}

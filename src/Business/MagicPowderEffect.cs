/*
 * An effect that magic powder can add to a dish, with its amount and draw weight.
 */

namespace QUARENEX.Business
{
    public class MagicPowderEffect
    {
        public int MagicPowderEffectId { get; set; }
        public string EffectType { get; set; }
        public float Amount { get; set; }
        public string Icon { get; set; }
        public float Weight { get; set; }
    }
}

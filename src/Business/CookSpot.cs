/*
 * A cook spot from the config and the condition that unlocks it.
 */

namespace QUARENEX.Business
{
    public class CookSpot
    {
        public int Spot { get; set; }
        public int UnlockDinerLevel { get; set; }
        public string UnlockType { get; set; }
        public int UnlockRequireAmount { get; set; }
    }
}

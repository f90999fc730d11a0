/*
 * A rush price step from the config: up to a remaining time, the seconds one gem buys.
 */

namespace QUARENEX.Business
{
    public class RushGemConfig
    {
        public int RushGemId { get; set; }
        public int RemainTime { get; set; }
        public int SecondPerGem { get; set; }
    }
}

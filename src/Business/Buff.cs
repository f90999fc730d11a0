/*
 * A buff kind from the config, with its type and icon.
 */

namespace QUARENEX.Business
{
    public class Buff
    {
        public int BuffId { get; set; }
        public string BuffType { get; set; }
        public string Icon { get; set; }
    }
}

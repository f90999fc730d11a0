/*
 * A starter pack step from the config: its store product and the next pack after a purchase or a
 * timeout.
 */

namespace QUARENEX.Business
{
    public class StarterPackConfig
    {
        public int StarterPackConfigId { get; set; }
        public int StoreProductId { get; set; }
        public int YesNextStarterPackConfigId { get; set; }
        public int NoNextStarterPackConfigId { get; set; }
        public bool AutoPopup { get; set; }
    }
}

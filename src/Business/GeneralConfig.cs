/*
 * A named numeric setting from the config.
 */

namespace QUARENEX.Business
{
    public class GeneralConfig
    {
        public int GeneralConfigId { get; set; }
        public string Key { get; set; }
        public float Value { get; set; }
    }
}

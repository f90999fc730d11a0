/*
 * An outcome of a trigger event from the config: weight, option and output types, referenced item,
 * amount and icon.
 */

namespace QUARENEX.Business
{
    public class TriggerEventOption
    {
        public int TriggerEventOptionId { get; set; }
        public int TriggerEventId { get; set; }
        public float Weight { get; set; }
        public string OptionType { get; set; }
        public string OutputType { get; set; }
        public int OutputReferenceId { get; set; }
        public int OutputRating { get; set; }
        public float OutputAmount { get; set; }
        public string Icon { get; set; }
    }
}

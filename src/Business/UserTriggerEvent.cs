/*
 * How often one trigger event has played.
 */

namespace QUARENEX.Business
{
    public class UserTriggerEvent
    {
        public int TriggerEventId { get; set; }
        public int TriggerCount { get; set; }
    }
}

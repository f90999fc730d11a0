/*
 * A trigger event from the config: its diner level range, type, NPC, input asked and reward count.
 */

namespace QUARENEX.Business
{
    public class TriggerEvent
    {
        public int TriggerEventId { get; set; }
        public int StartDinerLevel { get; set; }
        public int EndDinerLevel { get; set; }
        public string TriggerEventType { get; set; }
        public int NpcId { get; set; }
        public string InputType { get; set; }
        public int InputAmount { get; set; }
        public int RewardTriggerCount { get; set; }
    }
}

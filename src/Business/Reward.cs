/*
 * One reward of a reward group from the config: type, referenced item, amount and duration in
 * seconds.
 */

namespace QUARENEX.Business
{
    public class Reward
    {
        public int RewardId { get; set; }
        public int RewardGroup { get; set; }
        public string RewardType { get; set; }
        public int RewardReferenceId { get; set; }
        public int RewardAmount { get; set; }
        public int RewardDuration { get; set; }
    }
}

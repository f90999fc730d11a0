/*
 * A diner level from the config: its reward group, normal gacha energy and chef challenge NPCs.
 */

namespace QUARENEX.Business
{
    public class DinerLevel
    {
        public int Level { get; set; }
        public int RewardGroup { get; set; }
        public int NormalGachaEnergy { get; set; }
        public int ChefChallengeBubbleNpcId { get; set; }
        public int ChefChallengeNpcId { get; set; }
    }
}

/*
 * A food quiz setting from the config: the NPC, the diner level range, recipe count and rewards.
 */

namespace QUARENEX.Business
{
    public class FoodQuizConfig
    {
        public int FoodQuizConfigId { get; set; }
        public int NpcId { get; set; }
        public int StartDinerLevel { get; set; }
        public int EndDinerLevel { get; set; }
        public int RecipeCount { get; set; }
        public string RewardCurrencyType { get; set; }
        public int MatchTagReward { get; set; }
        public int BonusReward { get; set; }
    }
}

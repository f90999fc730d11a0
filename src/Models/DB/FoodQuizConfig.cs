/*
 * Configures a food quiz for one NPC across a span of diner levels, with a recipe count and two
 * rewards, for matched tags and a bonus, both in one currency type.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("food_quiz_config")]
    public class FoodQuizConfig : IDataAccessObject
    {
        [PrimaryKey, AutoIncrement, Column("food_quiz_config_id")]
        public int FoodQuizConfigId { get; set; }

        [Column("npc_id")]
        public int NpcId { get; set; }

        /// <summary>
        /// Nothing here keeps StartDinerLevel at or below EndDinerLevel; the table data must hold
        /// that.
        /// </summary>
        [Column("start_diner_level")]
        public int StartDinerLevel { get; set; }

        [Column("end_diner_level")]
        public int EndDinerLevel { get; set; }

        [Column("recipe_count")]
        public int RecipeCount { get; set; }

        [Column("reward_currency_type")]
        public string RewardCurrencyType { get; set; }

        [Column("match_tag_reward")]
        public int MatchTagReward { get; set; }

        [Column("bonus_reward")]
        public int BonusReward { get; set; }
    }
}

/*
 * One row per diner level, keyed by the level number, holding a reward group, a normal gacha
 * energy value and two NPC ids for the chef challenge.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("diner_level")]
    public class DinerLevel : IDataAccessObject
    {
        [PrimaryKey, Column("level")]
        public int Level { get; set; }

        [Column("reward_group")]
        public int RewardGroup { get; set; }

        [Column("normal_gacha_energy")]
        public int NormalGachaEnergy { get; set; }

        [Column("chef_challenge_bubble_npc_id")]
        public int ChefChallengeBubbleNpcId { get; set; }

        [Column("chef_challenge_npc_id")]
        public int ChefChallengeNpcId { get; set; }
    }
}

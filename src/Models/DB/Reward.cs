/*
 * Rewards collected under an indexed group number; each row gives a reward type, a reference id,
 * an amount and a duration.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("reward")]
    public class Reward : IDataAccessObject
    {
        [PrimaryKey, AutoIncrement, Column("reward_id")]
        public int RewardId { get; set; }

        /// <summary>
        /// Several rows can share a group, since the index is not unique.
        /// </summary>
        [Indexed, Column("reward_group")]
        public int RewardGroup { get; set; }

        [Column("reward_type")]
        public string RewardType { get; set; }

        [Column("reward_reference_id")]
        public int RewardReferenceId { get; set; }

        [Column("reward_amount")]
        public int RewardAmount { get; set; }

        [Column("reward_duration")]
        public int RewardDuration { get; set; }
    }
}

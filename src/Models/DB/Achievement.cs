/*
 * Defines how a row of the achievement table maps onto properties: sqlite-net fills each property
 * from the column named in its Column attribute, and a column missing from the query result leaves
 * the property at its default.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("achievement")]
    public class Achievement : IDataAccessObject
    {
        /// <summary>
        /// PrimaryKey and AutoIncrement shape the schema only when sqlite-net creates the table;
        /// reading relies on the column names alone.
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("achievement_id")]
        public int AchievementId { get; set; }

        [Column("order")]
        public int Order { get; set; }

        [Column("achievement_type")]
        public string AchievementType { get; set; }

        [Column("level")]
        public int Level { get; set; }

        [Column("amount")]
        public int Amount { get; set; }

        [Column("ios_achievement_id")]
        public string IOSAchievementId { get; set; }

        [Column("google_play_achievement_id")]
        public string GooglePlayAchievementId { get; set; }

        [Column("reward_currency_type")]
        public string RewardCurrencyType { get; set; }

        [Column("reward_currency_amount")]
        public int RewardCurrencyAmount { get; set; }

        [Column("icon")]
        public string Icon { get; set; }
    }
}

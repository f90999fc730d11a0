/*
 * One row per skill and level, giving the float amount at that level and the currency type and
 * amount needed to upgrade.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
	[Table("player_skill_level")]
    public class PlayerSkillLevel : IDataAccessObject
	{
		[PrimaryKey, AutoIncrement, Column("player_skill_level_id")]
		public int PlayerSkillLevelId { get; set; }

        /// <summary>
        /// Both indexes are plain rather than unique, so the same skill and level pair can appear
        /// twice unless the data prevents it.
        /// </summary>
        [Indexed,Column("player_skill_id")]
        public int PlayerSkillId { get; set; }

        [Indexed, Column("level")]
        public int Level { get; set;}

        [Column("amount")]
        public float Amount { get; set; }

        [Column("upgrade_currency_type")]
        public string UpgradeCurrencyType { get; set; }

        [Column ("upgrade_currency_amount")]
        public int UpgradeCurrencyAmount { get; set; }
	}
}

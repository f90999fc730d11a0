/*
 * Row shape of the customization table: type, theme, icon and location, an unlock rule, a bonus
 * with reference id and float amount, a pet wait time and two bool flags.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("customization")]
    public class Customization : IDataAccessObject
    {
        [PrimaryKey, Column("customization_id")]
        public int CustomizationId { get; set; }

        /// <summary>
        /// order is an SQL keyword; sqlite-net quotes column names in the SQL it builds, so it
        /// still works as a column name.
        /// </summary>
        [Indexed, Column("order")]
        public int Order { get; set; }

        [Column("customization_type")]
        public string CustomizationType { get; set; }

        [Column("theme")]
        public string Theme { get; set; }

        [Column("icon")]
        public string Icon { get; set; }

        /// <summary>
        /// Bool columns are stored as integers, and sqlite-net reads only the value 1 as true, so a
        /// stored 2 reads as false; the same holds for UpdateAchievement.
        /// </summary>
        [Column("default")]
        public bool Default { get; set; }

        [Column("location")]
        public string Location { get; set; }

        [Column("unlock_diner_level")]
        public int UnlockDinerLevel { get; set; }

        [Column("unlock_type")]
        public string UnlockType { get; set; }

        [Column("unlock_currency_amount")]
        public int UnlockCurrencyAmount { get; set; }

        [Column("bonus_type")]
        public string BonusType { get; set; }

        [Column("bonus_reference_id")]
        public int BonusReferenceId { get; set; }

        [Column("bonus_amount")]
        public float BonusAmount { get; set; }

        [Column("pet_wait_time")]
        public int PetWaitTime { get; set; }

        [Column("update_achievement")]
        public bool UpdateAchievement { get; set; }
    }
}

/*
 * Maps the tool table. Each cooking tool has a supplied id, a type and rarity, a display order,
 * unlock rules by diner level or another requirement, a gacha time, a skill type with a float
 * amount, and animator and icon names.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("tool")]
    public class Tool : IDataAccessObject
    {
        #region Properties
        [Column("tool_id"), PrimaryKey]
        public int ToolId { get; set; }

        [Column("tool_type")]
        public string ToolType { get; set; }

        [Column("rarity")]
        public int Rarity { get; set; }

        /// <summary>
        /// order is an SQL keyword, so quote it in hand-written SQL.
        /// </summary>
        [Column("order")]
        public int Order { get; set; }

        [Column("unlock_diner_level")]
        public int UnlockDinerLevel { get; set; }

        [Column("unlock_type")]
        public string UnlockType { get; set; }

        [Column("unlock_require_amount")]
        public int UnlockRequireAmount { get; set; }

        [Column("gacha_time")]
        public int GachaTime { get; set; }

        [Column("tool_skill_type")]
        public string ToolSkillType { get; set; }

        [Column("tool_skill_amount")]
        public float ToolSkillAmount { get; set; }

        [Column("animator_name")]
        public string AnimatorName { get; set; }

        [Column("icon")]
        public string Icon { get; set; }
        #endregion
    }
}

/*
 * Row shape of a player skill: a fixed id, an icon, the diner level that unlocks it and an order
 * value.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("player_skill")]
    public class PlayerSkill : IDataAccessObject
    {
        [PrimaryKey, Column("player_skill_id")]
        public int PlayerSkillId { get; set; }

        [Column("icon")]
        public string Icon { get; set; }

        [Column("unlock_diner_level")]
        public int UnlockDinerLevel { get; set; }

        [Column("order")]
        public int Order { get; set; }
    }
}

/*
 * Maps a buff table row to a fixed integer id, a buff type string and an icon name.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("buff")]
    public class Buff : IDataAccessObject
    {
        [PrimaryKey, Column("buff_id")]
        public int BuffId { get; set; }

        [Column("buff_type")]
        public string BuffType { get; set; }

        [Column("icon")]
        public string Icon { get; set; }
    }
}

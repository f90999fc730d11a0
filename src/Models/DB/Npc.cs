/*
 * Maps an npc row to a fixed NPC id and the diner level at which it unlocks.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("npc")]
    public class Npc : IDataAccessObject
    {
        [PrimaryKey, Column("npc_id")]
        public int NpcId { get; set; }

        [Column("unlock_diner_level")]
        public int UnlockDinerLevel { get; set; }
    }
}

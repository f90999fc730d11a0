/*
 * Maps a cook_spot row, keyed by the spot number itself rather than by a separate id, together
 * with its unlock diner level, unlock type and required amount.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("cook_spot")]
    public class CookSpot : IDataAccessObject
    {
        [PrimaryKey, Column("spot")]
        public int Spot { get; set; }

        [Column("unlock_diner_level")]
        public int UnlockDinerLevel { get; set; }

        [Column("unlock_type")]
        public string UnlockType { get; set; }

        [Column("unlock_require_amount")]
        public int UnlockRequireAmount { get; set; }
    }
}

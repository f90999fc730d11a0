/*
 * Maps the shop_slot table, pairing a slot number with the diner level that unlocks it. Slot is
 * indexed but not unique, so several rows may share a slot.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("shop_slot")]
    public class ShopSlot: IDataAccessObject
    {
        #region Properties
        [Column("shop_slot_id"), PrimaryKey, AutoIncrement]
        public int ShopSlotId { get; set; }

        [Column("slot"), Indexed]
        public int Slot { get; set; }

        [Column("unlock_diner_level")]
        public int UnlockDinerLevel { get; set; }
        #endregion
    }
}

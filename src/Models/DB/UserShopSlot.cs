/*
 * Maps a user_shop_slot row: one slot's unlock state, the ShopBuyConfigId it offers, whether that
 * offer was bought, and a price modifier, all under a generated row id.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [SQLite4Unity3d.Table("user_shop_slot")]
    public class UserShopSlot : IDataAccessObject
    {
        [SQLite4Unity3d.Column("user_shop_slot_id")]
        [SQLite4Unity3d.AutoIncrement]
        [SQLite4Unity3d.PrimaryKey]
        public int UserShopSlotId
        {
            get;
            set;
        }

        /// <summary>
        /// Slot is indexed but not unique. Lookups by slot number are fast, but two rows can hold
        /// the same slot.
        /// </summary>
        [SQLite4Unity3d.Column("slot")]
        [SQLite4Unity3d.Indexed]
        public int Slot
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("is_unlocked")]
        public bool IsUnlocked
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("shop_buy_config_id")]
        public int ShopBuyConfigId
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("purchased")]
        public bool Purchased
        {
            get;
            set;
        }

        /// <summary>
        /// PriceModifier is saved as a float. How it changes a price is decided by the code that
        /// reads it.
        /// </summary>
        [SQLite4Unity3d.Column("price_modifier")]
        public float PriceModifier
        {
            get;
            set;
        }
    }
}

/*
 * Maps rows of the shop_buy_config table through SQLite4Unity3d attributes. Each row ties a shop
 * slot and a diner-level span to an ingredient and its quantity, an unlock condition and a float
 * weight.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("shop_buy_config")]
    public class ShopBuyConfig : IDataAccessObject
    {
        #region Properties
        [Column("shop_buy_config_id"), PrimaryKey, AutoIncrement]
        public int ShopBuyConfigId { get; set; }

        /// <summary>
        /// Indexed, so reading all rows for one slot uses an index instead of scanning the table.
        /// </summary>
        [Column("slot"), Indexed]
        public int Slot { get; set; }

        [Column("start_diner_level")]
        public int StartDinerLevel { get; set; }

        [Column("end_diner_level")]
        public int EndDinerLevel { get; set; }

        [Column("ingredient_id")]
        public int IngredientId { get; set; }

        [Column("quantity")]
        public int Quantity { get; set; }

        [Column("unlock_type")]
        public string UnlockType { get; set; }

        [Column("unlock_require_amount")]
        public int UnlockRequireAmount { get; set; }

        [Column("weight")]
        public float Weight { get; set; }
        #endregion Properties
    }
}

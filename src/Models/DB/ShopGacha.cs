/*
 * Maps the shop_gacha table: one row per step, with a retry currency type, a retry amount and a
 * retry step number.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("shop_gacha")]
    public class ShopGacha : IDataAccessObject
    {
        #region Properties
        /// <summary>
        /// SQLite assigns this id when a row is inserted with 0.
        /// </summary>
        [Column("shop_gacha_id"), PrimaryKey, AutoIncrement]
        public int ShopGachaId { get; set; }

        [Column("step")]
        public int Step { get; set; }

        [Column("retry_currency_type")]
        public string RetryCurrencyType { get; set; }

        [Column("retry_currency_amount")]
        public int RetryCurrencyAmount { get; set; }

        [Column("retry_step")]
        public int RetryStep { get; set; }

        #endregion Properties
    }
}

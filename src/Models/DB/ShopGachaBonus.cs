/*
 * Maps the shop_gacha_bonus table. Each row belongs to a shop gacha id and a diner-level span,
 * names up to two currency rewards with their amounts, and carries a float weight.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("shop_gacha_bonus")]
    public class ShopGachaBonus: IDataAccessObject
    {
        #region Properties
        [Column("shop_gacha_bonus_id"), PrimaryKey, AutoIncrement]
        public int ShopGachaBonusId { get; set; }

        /// <summary>
        /// A plain indexed int with no declared foreign key, so the database accepts an id that has
        /// no matching shop_gacha row.
        /// </summary>
        [Column("shop_gacha_id"), Indexed]
        public int ShopGachaId { get; set; }

        [Column("start_diner_level"), Indexed]
        public int StartDinerLevel { get; set; }

        [Column("end_diner_level"), Indexed]
        public int EndDinerLevel { get; set; }

        [Column("currency_type_1")]
        public string CurrencyType1 { get; set; }

        [Column("currency_amount_1")]
        public int CurrencyAmount1 { get; set; }

        [Column("currency_type_2")]
        public string CurrencyType2 { get; set; }

        [Column("currency_amount_2")]
        public int CurrencyAmount2 { get; set; }

        [Column("weight")]
        public float Weight { get; set; }
        #endregion
    }
}

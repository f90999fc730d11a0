/*
 * One row per inventory level, keyed by the level, giving a count and the currency type and amount
 * needed to upgrade.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("inventory_level")]
    public class InventoryLevel : IDataAccessObject
    {
        [Column("level"), PrimaryKey]
        public int Level { get; set; }

        [Column("count")]
        public int Count { get; set; }

        [Column("upgrade_currency_type")]
        public string UpgradeCurrencyType { get; set; }

        [Column("upgrade_currency_amount")]
        public int UpgradeCurrencyAmount { get; set; }
    }
}

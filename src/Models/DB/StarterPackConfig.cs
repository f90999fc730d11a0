/*
 * Maps the starter_pack_config table: each row points to a store product, holds two follow-up
 * config ids and an auto-popup flag.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("starter_pack_config")]
    public class StarterPackConfig : IDataAccessObject
    {
        #region Properties
        /// <summary>
        /// PrimaryKey without AutoIncrement, so every id must be supplied by the data.
        /// </summary>
        [Column("starter_pack_config_id"), PrimaryKey]
        public int StarterPackConfigId { get; set; }

        [Column("store_product_id")]
        public int StoreProductId { get; set; }

        [Column("yes_next_starter_pack_config_id")]
        public int YesNextStarterPackConfigId { get; set; }

        [Column("no_next_starter_pack_config_id")]
        public int NoNextStarterPackConfigId { get; set; }

        [Column("auto_popup")]
        public bool AutoPopup { get; set; }
        #endregion
    }
}

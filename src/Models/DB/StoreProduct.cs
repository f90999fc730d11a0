/*
 * Maps the store_product table: an icon, a store type, per-device visibility flags, a display
 * order, a reward group, durations, a purchase type and cost, a store SKU, and a bundle value kept
 * as text.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("store_product")]
    public class StoreProduct : IDataAccessObject
    {
        #region Properties
        [Column("store_product_id"), PrimaryKey, AutoIncrement]
        public int StoreProductId { get; set; }

        [Column("icon")]
        public string Icon { get; set; }

        [Column("store_type")]
        public string StoreType { get; set; }

        /// <summary>
        /// SQLite stores bool columns as the integers 0 and 1.
        /// </summary>
        [Column("ipad_show")]
        public bool IPadShow { get; set; }

        [Column("iphone_show")]
        public bool IPhoneShow { get; set; }

        /// <summary>
        /// order is an SQL keyword, so any hand-written query on this column must quote it.
        /// </summary>
        [Column("order")]
        public int Order { get; set; }

        [Column("reward_group")]
        public int RewardGroup { get; set; }

        [Column("product_duration")]
        public int ProductDuration { get; set; }

        [Column("purchase_type")]
        public string PurchaseType { get; set; }

        [Column("purchase_cost")]
        public float PurchaseCost { get; set; }

        [Column("sku")]
        public string Sku { get; set; }

        [Column("bundle_duration")]
        public int BundleDuration { get; set; }

        [Column("bundle_value")]
        public string BundleValue { get; set; }

        #endregion
    }
}

/*
 * Maps a user_store_product row that counts purchases of one store product. The product id is a
 * caller-supplied key, so each product has at most one row.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [SQLite4Unity3d.Table("user_store_product")]
    public class UserStoreProduct : IDataAccessObject
    {
        [SQLite4Unity3d.Column("store_product_id")]
        [SQLite4Unity3d.PrimaryKey]
        public int StoreProductId
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("purchase_count")]
        public int PurchaseCount
        {
            get;
            set;
        }
    }
}

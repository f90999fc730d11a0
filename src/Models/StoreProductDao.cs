/*
 * Reads every DB.StoreProduct row into a business StoreProduct.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    /// <summary>
    /// Stateless reader for store products; it keeps nothing between calls.
    /// </summary>
    public static class StoreProductDao
    {
        /// <summary>
        /// RewardGroup is kept as a key only and is not joined to Reward rows here; IPadShow and
        /// IPhoneShow are copied, and nothing filters by device.
        /// </summary>
        private static StoreProduct Map(DB.StoreProduct record)
        {
            // Copies all columns as stored, including Sku and PurchaseCost.
            return new StoreProduct()
            {
                StoreProductId = record.StoreProductId,
                Icon = record.Icon,
                StoreType = record.StoreType,
                IPadShow = record.IPadShow,
                IPhoneShow = record.IPhoneShow,
                Order = record.Order,
                RewardGroup = record.RewardGroup,
                ProductDuration = record.ProductDuration,
                PurchaseType = record.PurchaseType,
                PurchaseCost = record.PurchaseCost,
                Sku = record.Sku,
                BundleDuration = record.BundleDuration,
                BundleValue = record.BundleValue
            };
        }

        /// <summary>
        /// Returns rows in the order the query yields them; it does not sort by Order.
        /// </summary>
        public static IEnumerable<StoreProduct> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.StoreProduct>().ToList().Select(Map).ToList();
        }
    }
}

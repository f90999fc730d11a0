/*
 * Reads every DB.ShopBuyConfig row into a business ShopBuyConfig.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    /// <summary>
    /// Read-only access with no cache: each GetAll reads the whole ShopBuyConfig table again.
    /// </summary>
    public static class ShopBuyConfigDao
    {
        /// <summary>
        /// Copies every column unchanged; StartDinerLevel and EndDinerLevel pass through with no
        /// check that start is not above end.
        /// </summary>
        private static ShopBuyConfig Map(DB.ShopBuyConfig record)
        {
            // Weight is copied as stored; nothing here sums or scales weights across rows.
            return new ShopBuyConfig()
            {
                ShopBuyConfigId = record.ShopBuyConfigId,
                Slot = record.Slot,
                StartDinerLevel = record.StartDinerLevel,
                EndDinerLevel = record.EndDinerLevel,
                IngredientId = record.IngredientId,
                Quantity = record.Quantity,
                UnlockType = record.UnlockType,
                UnlockRequireAmount = record.UnlockRequireAmount,
                Weight = record.Weight
            };
        }

        /// <summary>
        /// Rows are loaded into a list before mapping, so the query finishes before any Map call;
        /// an empty table gives an empty list.
        /// </summary>
        public static IEnumerable<ShopBuyConfig> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.ShopBuyConfig>().ToList().Select(Map).ToList();
        }
    }
}

/*
 * Reads every DB.ShopGachaBonus row into a business ShopGachaBonus.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    /// <summary>
    /// Read-only and stateless; it gives no lookup by ShopGachaId, so callers filter the full list
    /// themselves.
    /// </summary>
    public static class ShopGachaBonusDao
    {
        /// <summary>
        /// Keeps the two currency pairs as four separate fields, type with amount, exactly as the
        /// row holds them.
        /// </summary>
        private static ShopGachaBonus Map(DB.ShopGachaBonus record)
        {
            // ShopGachaId stays a plain id and is not joined to a ShopGacha row here.
            return new ShopGachaBonus()
            {
                ShopGachaBonusId = record.ShopGachaBonusId,
                ShopGachaId = record.ShopGachaId,
                StartDinerLevel = record.StartDinerLevel,
                EndDinerLevel = record.EndDinerLevel,
                CurrencyType1 = record.CurrencyType1,
                CurrencyAmount1 = record.CurrencyAmount1,
                CurrencyType2 = record.CurrencyType2,
                CurrencyAmount2 = record.CurrencyAmount2,
                Weight = record.Weight
            };
        }

        /// <summary>
        /// Each call queries and maps the table again, so callers that want one shared set must
        /// keep the returned list.
        /// </summary>
        public static IEnumerable<ShopGachaBonus> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.ShopGachaBonus>().ToList().Select(Map).ToList();
        }
    }
}

/*
 * Reads every DB.ShopGacha row into a business ShopGacha.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class ShopGachaDao
    {
        private static ShopGacha Map(DB.ShopGacha record)
        {
            return new ShopGacha()
            {
                ShopGachaId = record.ShopGachaId,
                Step = record.Step,
                RetryCurrencyType = record.RetryCurrencyType,
                RetryCurrencyAmount = record.RetryCurrencyAmount,
                RetryStep = record.RetryStep
            };
        }

        public static IEnumerable<ShopGacha> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.ShopGacha>().ToList().Select(Map).ToList();
        }
    }
}

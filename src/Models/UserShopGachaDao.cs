/*
 * Reads every DB.UserShopGacha row into a business UserShopGacha and saves one back. Save updates
 * the row by its key and inserts it when no row was updated.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class UserShopGachaDao
    {
        private static UserShopGacha Map(DB.UserShopGacha record)
        {
            return new UserShopGacha()
            {
                ShopGachaId = record.ShopGachaId,
                Energy = record.Energy,
                EnergyRefreshRemainTime = record.EnergyRefreshRemainTime
            };
        }

        private static DB.UserShopGacha ToRecord(UserShopGacha item)
        {
            return new DB.UserShopGacha()
            {
                ShopGachaId = item.ShopGachaId,
                Energy = item.Energy,
                EnergyRefreshRemainTime = item.EnergyRefreshRemainTime
            };
        }

        public static IEnumerable<UserShopGacha> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.UserShopGacha>().ToList().Select(Map).ToList();
        }

        public static void Save(UserShopGacha item)
        {
            var record = ToRecord(item);
            if (IDataAccessObjectExtensionMethods.Connection.Update(record) == 0)
            {
                IDataAccessObjectExtensionMethods.Connection.Insert(record);
            }
        }
    }
}

/*
 * Reads every DB.UserStoreProduct row into a business UserStoreProduct and saves one back. Save
 * updates the row by its key and inserts it when no row was updated.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class UserStoreProductDao
    {
        private static UserStoreProduct Map(DB.UserStoreProduct record)
        {
            return new UserStoreProduct()
            {
                StoreProductId = record.StoreProductId,
                PurchaseCount = record.PurchaseCount
            };
        }

        private static DB.UserStoreProduct ToRecord(UserStoreProduct item)
        {
            return new DB.UserStoreProduct()
            {
                StoreProductId = item.StoreProductId,
                PurchaseCount = item.PurchaseCount
            };
        }

        public static IEnumerable<UserStoreProduct> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.UserStoreProduct>().ToList().Select(Map).ToList();
        }

        public static void Save(UserStoreProduct item)
        {
            var record = ToRecord(item);
            if (IDataAccessObjectExtensionMethods.Connection.Update(record) == 0)
            {
                IDataAccessObjectExtensionMethods.Connection.Insert(record);
            }
        }
    }
}

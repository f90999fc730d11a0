/*
 * Reads every DB.UserCustomization row into a business UserCustomization and saves one back. Save
 * updates the row by its key and inserts it when no row was updated.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class UserCustomizationDao
    {
        private static UserCustomization Map(DB.UserCustomization record)
        {
            return new UserCustomization()
            {
                CustomizationId = record.CustomizationId,
                IsUnlocked = record.IsUnlocked,
                IsNew = record.IsNew
            };
        }

        private static DB.UserCustomization ToRecord(UserCustomization item)
        {
            return new DB.UserCustomization()
            {
                CustomizationId = item.CustomizationId,
                IsUnlocked = item.IsUnlocked,
                IsNew = item.IsNew
            };
        }

        public static IEnumerable<UserCustomization> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.UserCustomization>().ToList().Select(Map).ToList();
        }

        public static void Save(UserCustomization item)
        {
            var record = ToRecord(item);
            if (IDataAccessObjectExtensionMethods.Connection.Update(record) == 0)
            {
                IDataAccessObjectExtensionMethods.Connection.Insert(record);
            }
        }
    }
}

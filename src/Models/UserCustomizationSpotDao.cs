/*
 * Reads every DB.UserCustomizationSpot row into a business UserCustomizationSpot and saves one
 * back. Save updates the row by its key; a row with key 0 or none to update is inserted and its
 * new AutoIncrement key is written back.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class UserCustomizationSpotDao
    {
        private static UserCustomizationSpot Map(DB.UserCustomizationSpot record)
        {
            return new UserCustomizationSpot()
            {
                UserCustomizationSpotId = record.UserCustomizationSpotId,
                CustomizationType = record.CustomizationType,
                CustomizationId = record.CustomizationId,
                RemainPetWaitTime = record.RemainPetWaitTime
            };
        }

        private static DB.UserCustomizationSpot ToRecord(UserCustomizationSpot item)
        {
            return new DB.UserCustomizationSpot()
            {
                UserCustomizationSpotId = item.UserCustomizationSpotId,
                CustomizationType = item.CustomizationType,
                CustomizationId = item.CustomizationId,
                RemainPetWaitTime = item.RemainPetWaitTime
            };
        }

        public static IEnumerable<UserCustomizationSpot> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.UserCustomizationSpot>().ToList().Select(Map).ToList();
        }

        public static void Save(UserCustomizationSpot item)
        {
            var record = ToRecord(item);
            if (record.UserCustomizationSpotId == 0 || IDataAccessObjectExtensionMethods.Connection.Update(record) == 0)
            {
                IDataAccessObjectExtensionMethods.Connection.Insert(record);
                item.UserCustomizationSpotId = record.UserCustomizationSpotId;
            }
        }
    }
}

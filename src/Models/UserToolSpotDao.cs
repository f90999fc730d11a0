/*
 * Reads every DB.UserToolSpot row into a business UserToolSpot and saves one back. Save updates
 * the row by its key; a row with key 0 or none to update is inserted and its new AutoIncrement key
 * is written back.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class UserToolSpotDao
    {
        private static UserToolSpot Map(DB.UserToolSpot record)
        {
            return new UserToolSpot()
            {
                UserToolSpotId = record.UserToolSpotId,
                ToolType = record.ToolType,
                ToolId = record.ToolId
            };
        }

        private static DB.UserToolSpot ToRecord(UserToolSpot item)
        {
            return new DB.UserToolSpot()
            {
                UserToolSpotId = item.UserToolSpotId,
                ToolType = item.ToolType,
                ToolId = item.ToolId
            };
        }

        public static IEnumerable<UserToolSpot> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.UserToolSpot>().ToList().Select(Map).ToList();
        }

        public static void Save(UserToolSpot item)
        {
            var record = ToRecord(item);
            if (record.UserToolSpotId == 0 || IDataAccessObjectExtensionMethods.Connection.Update(record) == 0)
            {
                IDataAccessObjectExtensionMethods.Connection.Insert(record);
                item.UserToolSpotId = record.UserToolSpotId;
            }
        }
    }
}

/*
 * Reads every DB.UserTool row into a business UserTool and saves one back. Save updates the row by
 * its key and inserts it when no row was updated.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class UserToolDao
    {
        private static UserTool Map(DB.UserTool record)
        {
            return new UserTool()
            {
                ToolId = record.ToolId,
                IsUnlocked = record.IsUnlocked,
                Level = record.Level,
                IsNew = record.IsNew
            };
        }

        private static DB.UserTool ToRecord(UserTool item)
        {
            return new DB.UserTool()
            {
                ToolId = item.ToolId,
                IsUnlocked = item.IsUnlocked,
                Level = item.Level,
                IsNew = item.IsNew
            };
        }

        public static IEnumerable<UserTool> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.UserTool>().ToList().Select(Map).ToList();
        }

        public static void Save(UserTool item)
        {
            var record = ToRecord(item);
            if (IDataAccessObjectExtensionMethods.Connection.Update(record) == 0)
            {
                IDataAccessObjectExtensionMethods.Connection.Insert(record);
            }
        }
    }
}

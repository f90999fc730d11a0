/*
 * Reads every DB.UserFirstOpen row into a business UserFirstOpen and saves one back. Save updates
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
    public static class UserFirstOpenDao
    {
        private static UserFirstOpen Map(DB.UserFirstOpen record)
        {
            return new UserFirstOpen()
            {
                UserFirstOpenId = record.UserFirstOpenId,
                StatsType = record.StatsType,
                Opened = record.Opened
            };
        }

        private static DB.UserFirstOpen ToRecord(UserFirstOpen item)
        {
            return new DB.UserFirstOpen()
            {
                UserFirstOpenId = item.UserFirstOpenId,
                StatsType = item.StatsType,
                Opened = item.Opened
            };
        }

        public static IEnumerable<UserFirstOpen> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.UserFirstOpen>().ToList().Select(Map).ToList();
        }

        public static void Save(UserFirstOpen item)
        {
            var record = ToRecord(item);
            if (record.UserFirstOpenId == 0 || IDataAccessObjectExtensionMethods.Connection.Update(record) == 0)
            {
                IDataAccessObjectExtensionMethods.Connection.Insert(record);
                item.UserFirstOpenId = record.UserFirstOpenId;
            }
        }
    }
}

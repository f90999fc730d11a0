/*
 * Reads every DB.UserTag row into a business UserTag and saves one back. Save updates the row by
 * its key and inserts it when no row was updated.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class UserTagDao
    {
        private static UserTag Map(DB.UserTag record)
        {
            return new UserTag()
            {
                TagId = record.TagId,
                MatchCount = record.MatchCount
            };
        }

        private static DB.UserTag ToRecord(UserTag item)
        {
            return new DB.UserTag()
            {
                TagId = item.TagId,
                MatchCount = item.MatchCount
            };
        }

        public static IEnumerable<UserTag> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.UserTag>().ToList().Select(Map).ToList();
        }

        public static void Save(UserTag item)
        {
            var record = ToRecord(item);
            if (IDataAccessObjectExtensionMethods.Connection.Update(record) == 0)
            {
                IDataAccessObjectExtensionMethods.Connection.Insert(record);
            }
        }
    }
}

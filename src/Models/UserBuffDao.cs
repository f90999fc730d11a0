/*
 * Reads every DB.UserBuff row into a business UserBuff and saves one back. Save updates the row by
 * its key and inserts it when no row was updated.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class UserBuffDao
    {
        private static UserBuff Map(DB.UserBuff record)
        {
            return new UserBuff()
            {
                BuffId = record.BuffId,
                BuffAmount = record.BuffAmount,
                RemainTime = record.RemainTime
            };
        }

        private static DB.UserBuff ToRecord(UserBuff item)
        {
            return new DB.UserBuff()
            {
                BuffId = item.BuffId,
                BuffAmount = item.BuffAmount,
                RemainTime = item.RemainTime
            };
        }

        public static IEnumerable<UserBuff> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.UserBuff>().ToList().Select(Map).ToList();
        }

        public static void Save(UserBuff item)
        {
            var record = ToRecord(item);
            if (IDataAccessObjectExtensionMethods.Connection.Update(record) == 0)
            {
                IDataAccessObjectExtensionMethods.Connection.Insert(record);
            }
        }
    }
}

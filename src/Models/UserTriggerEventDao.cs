/*
 * Reads every DB.UserTriggerEvent row into a business UserTriggerEvent and saves one back. Save
 * updates the row by its key and inserts it when no row was updated.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class UserTriggerEventDao
    {
        private static UserTriggerEvent Map(DB.UserTriggerEvent record)
        {
            return new UserTriggerEvent()
            {
                TriggerEventId = record.TriggerEventId,
                TriggerCount = record.TriggerCount
            };
        }

        private static DB.UserTriggerEvent ToRecord(UserTriggerEvent item)
        {
            return new DB.UserTriggerEvent()
            {
                TriggerEventId = item.TriggerEventId,
                TriggerCount = item.TriggerCount
            };
        }

        public static IEnumerable<UserTriggerEvent> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.UserTriggerEvent>().ToList().Select(Map).ToList();
        }

        public static void Save(UserTriggerEvent item)
        {
            var record = ToRecord(item);
            if (IDataAccessObjectExtensionMethods.Connection.Update(record) == 0)
            {
                IDataAccessObjectExtensionMethods.Connection.Insert(record);
            }
        }
    }
}

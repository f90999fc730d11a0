/*
 * Reads every DB.UserStarterPack row into a business UserStarterPack and saves one back. Save
 * updates the row by its key; a row with key 0 or none to update is inserted and its new
 * AutoIncrement key is written back.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class UserStarterPackDao
    {
        private static UserStarterPack Map(DB.UserStarterPack record)
        {
            return new UserStarterPack()
            {
                UserStarterPackId = record.UserStarterPackId,
                StarterPackConfigId = record.StarterPackConfigId,
                ActionType = record.ActionType,
                ActionRemainTime = record.ActionRemainTime,
                Purchased = record.Purchased,
                AutoPopupShown = record.AutoPopupShown
            };
        }

        private static DB.UserStarterPack ToRecord(UserStarterPack item)
        {
            return new DB.UserStarterPack()
            {
                UserStarterPackId = item.UserStarterPackId,
                StarterPackConfigId = item.StarterPackConfigId,
                ActionType = item.ActionType,
                ActionRemainTime = item.ActionRemainTime,
                Purchased = item.Purchased,
                AutoPopupShown = item.AutoPopupShown
            };
        }

        public static IEnumerable<UserStarterPack> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.UserStarterPack>().ToList().Select(Map).ToList();
        }

        public static void Save(UserStarterPack item)
        {
            var record = ToRecord(item);
            if (record.UserStarterPackId == 0 || IDataAccessObjectExtensionMethods.Connection.Update(record) == 0)
            {
                IDataAccessObjectExtensionMethods.Connection.Insert(record);
                item.UserStarterPackId = record.UserStarterPackId;
            }
        }
    }
}

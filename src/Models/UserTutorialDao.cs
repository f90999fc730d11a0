/*
 * Reads every DB.UserTutorial row into a business UserTutorial and saves one back. Save updates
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
    public static class UserTutorialDao
    {
        private static UserTutorial Map(DB.UserTutorial record)
        {
            return new UserTutorial()
            {
                UserTutorialId = record.UserTutorialId,
                TutorialName = record.TutorialName,
                RequireTutorialName = record.RequireTutorialName,
                ActionType = record.ActionType,
                Recorded = record.Recorded
            };
        }

        private static DB.UserTutorial ToRecord(UserTutorial item)
        {
            return new DB.UserTutorial()
            {
                UserTutorialId = item.UserTutorialId,
                TutorialName = item.TutorialName,
                RequireTutorialName = item.RequireTutorialName,
                ActionType = item.ActionType,
                Recorded = item.Recorded
            };
        }

        public static IEnumerable<UserTutorial> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.UserTutorial>().ToList().Select(Map).ToList();
        }

        public static void Save(UserTutorial item)
        {
            var record = ToRecord(item);
            if (record.UserTutorialId == 0 || IDataAccessObjectExtensionMethods.Connection.Update(record) == 0)
            {
                IDataAccessObjectExtensionMethods.Connection.Insert(record);
                item.UserTutorialId = record.UserTutorialId;
            }
        }
    }
}

/*
 * Reads every DB.UserAchievement row into a business UserAchievement and saves one back. Save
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
    public static class UserAchievementDao
    {
        private static UserAchievement Map(DB.UserAchievement record)
        {
            return new UserAchievement()
            {
                AchievementId = record.AchievementId,
                AchievementType = record.AchievementType,
                Level = record.Level,
                Amount = record.Amount,
                SocialAchievementSubmitted = record.SocialAchievementSubmitted
            };
        }

        private static DB.UserAchievement ToRecord(UserAchievement item)
        {
            return new DB.UserAchievement()
            {
                AchievementId = item.AchievementId,
                AchievementType = item.AchievementType,
                Level = item.Level,
                Amount = item.Amount,
                SocialAchievementSubmitted = item.SocialAchievementSubmitted
            };
        }

        public static IEnumerable<UserAchievement> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.UserAchievement>().ToList().Select(Map).ToList();
        }

        public static void Save(UserAchievement item)
        {
            var record = ToRecord(item);
            if (record.AchievementId == 0 || IDataAccessObjectExtensionMethods.Connection.Update(record) == 0)
            {
                IDataAccessObjectExtensionMethods.Connection.Insert(record);
                item.AchievementId = record.AchievementId;
            }
        }
    }
}

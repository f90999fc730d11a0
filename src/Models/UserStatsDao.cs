/*
 * Reads every DB.UserStats row into a business UserStats and saves one back. Save updates the row
 * by its key; a row with key 0 or none to update is inserted and its new AutoIncrement key is
 * written back.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class UserStatsDao
    {
        private static UserStats Map(DB.UserStats record)
        {
            return new UserStats()
            {
                UserStatsId = record.UserStatsId,
                UsedCheat = record.UsedCheat,
                WinFoodQuizCount = record.WinFoodQuizCount,
                UseMagicPowderCount = record.UseMagicPowderCount,
                CookCount = record.CookCount,
                ShinyCookCount = record.ShinyCookCount,
                LevelDishCount = record.LevelDishCount,
                FacebookButtonShown = record.FacebookButtonShown,
                FacebookShared = record.FacebookShared
            };
        }

        private static DB.UserStats ToRecord(UserStats item)
        {
            return new DB.UserStats()
            {
                UserStatsId = item.UserStatsId,
                UsedCheat = item.UsedCheat,
                WinFoodQuizCount = item.WinFoodQuizCount,
                UseMagicPowderCount = item.UseMagicPowderCount,
                CookCount = item.CookCount,
                ShinyCookCount = item.ShinyCookCount,
                LevelDishCount = item.LevelDishCount,
                FacebookButtonShown = item.FacebookButtonShown,
                FacebookShared = item.FacebookShared
            };
        }

        public static IEnumerable<UserStats> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.UserStats>().ToList().Select(Map).ToList();
        }

        public static void Save(UserStats item)
        {
            var record = ToRecord(item);
            if (record.UserStatsId == 0 || IDataAccessObjectExtensionMethods.Connection.Update(record) == 0)
            {
                IDataAccessObjectExtensionMethods.Connection.Insert(record);
                item.UserStatsId = record.UserStatsId;
            }
        }
    }
}

/*
 * Reads every DB.UserCookSpot row into a business UserCookSpot and saves one back. Save updates
 * the row by its key and inserts it when no row was updated.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class UserCookSpotDao
    {
        private static UserCookSpot Map(DB.UserCookSpot record)
        {
            return new UserCookSpot()
            {
                Spot = record.Spot,
                ToolId = record.ToolId,
                Ingredient1Id = record.Ingredient1Id,
                Ingredient2Id = record.Ingredient2Id,
                ActionType = record.ActionType,
                RemainTime = record.RemainTime,
                WithMagicPowder = record.WithMagicPowder
            };
        }

        private static DB.UserCookSpot ToRecord(UserCookSpot item)
        {
            return new DB.UserCookSpot()
            {
                Spot = item.Spot,
                ToolId = item.ToolId,
                Ingredient1Id = item.Ingredient1Id,
                Ingredient2Id = item.Ingredient2Id,
                ActionType = item.ActionType,
                RemainTime = item.RemainTime,
                WithMagicPowder = item.WithMagicPowder
            };
        }

        public static IEnumerable<UserCookSpot> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.UserCookSpot>().ToList().Select(Map).ToList();
        }

        public static void Save(UserCookSpot item)
        {
            var record = ToRecord(item);
            if (IDataAccessObjectExtensionMethods.Connection.Update(record) == 0)
            {
                IDataAccessObjectExtensionMethods.Connection.Insert(record);
            }
        }
    }
}

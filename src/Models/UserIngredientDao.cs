/*
 * Reads every DB.UserIngredient row into a business UserIngredient and saves one back. Save
 * updates the row by its key and inserts it when no row was updated.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class UserIngredientDao
    {
        private static UserIngredient Map(DB.UserIngredient record)
        {
            return new UserIngredient()
            {
                IngredientId = record.IngredientId,
                Quantity = record.Quantity,
                IsNew = record.IsNew,
                PatternDiscovered = record.PatternDiscovered
            };
        }

        private static DB.UserIngredient ToRecord(UserIngredient item)
        {
            return new DB.UserIngredient()
            {
                IngredientId = item.IngredientId,
                Quantity = item.Quantity,
                IsNew = item.IsNew,
                PatternDiscovered = item.PatternDiscovered
            };
        }

        public static IEnumerable<UserIngredient> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.UserIngredient>().ToList().Select(Map).ToList();
        }

        public static void Save(UserIngredient item)
        {
            var record = ToRecord(item);
            if (IDataAccessObjectExtensionMethods.Connection.Update(record) == 0)
            {
                IDataAccessObjectExtensionMethods.Connection.Insert(record);
            }
        }
    }
}

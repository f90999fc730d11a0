/*
 * Reads every DB.UserRecipe row into a business UserRecipe and saves one back. Save updates the
 * row by its key and inserts it when no row was updated.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    /// <summary>
    /// Map and ToRecord copy the ten UserRecipe fields one to one, and GetAll and Save each build
    /// fresh instances. Save never writes anything back to the caller's object, so the row key is
    /// whatever the caller set.
    /// </summary>
    public static class UserRecipeDao
    {
        private static UserRecipe Map(DB.UserRecipe record)
        {
            return new UserRecipe()
            {
                RecipeId = record.RecipeId,
                FV = record.FV,
                GachaCount = record.GachaCount,
                RecipePoolGachaCount = record.RecipePoolGachaCount,
                Rating = record.Rating,
                ShowHint = record.ShowHint,
                IsUnlocked = record.IsUnlocked,
                ShinyDiscovered = record.ShinyDiscovered,
                IsNew = record.IsNew,
                GemStep = record.GemStep
            };
        }

        private static DB.UserRecipe ToRecord(UserRecipe item)
        {
            return new DB.UserRecipe()
            {
                RecipeId = item.RecipeId,
                FV = item.FV,
                GachaCount = item.GachaCount,
                RecipePoolGachaCount = item.RecipePoolGachaCount,
                Rating = item.Rating,
                ShowHint = item.ShowHint,
                IsUnlocked = item.IsUnlocked,
                ShinyDiscovered = item.ShinyDiscovered,
                IsNew = item.IsNew,
                GemStep = item.GemStep
            };
        }

        /// <summary>
        /// An empty table yields an empty list.
        /// </summary>
        public static IEnumerable<UserRecipe> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.UserRecipe>().ToList().Select(Map).ToList();
        }

        public static void Save(UserRecipe item)
        {
            var record = ToRecord(item);
            // Update is tried for every item, even one whose key is 0. Insert runs only when
            // Update reports no changed row, so a recipe that already has a row is updated in
            // place.
            if (IDataAccessObjectExtensionMethods.Connection.Update(record) == 0)
            {
                IDataAccessObjectExtensionMethods.Connection.Insert(record);
            }
        }
    }
}

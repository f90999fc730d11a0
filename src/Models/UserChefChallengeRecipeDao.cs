/*
 * Reads every DB.UserChefChallengeRecipe row into a business UserChefChallengeRecipe and saves one
 * back. Save updates the row by its key and inserts it when no row was updated.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class UserChefChallengeRecipeDao
    {
        private static UserChefChallengeRecipe Map(DB.UserChefChallengeRecipe record)
        {
            return new UserChefChallengeRecipe()
            {
                Slot = record.Slot,
                RecipeId = record.RecipeId,
                Shiny = record.Shiny,
                Completed = record.Completed,
                ShowHintRemainTime = record.ShowHintRemainTime
            };
        }

        private static DB.UserChefChallengeRecipe ToRecord(UserChefChallengeRecipe item)
        {
            return new DB.UserChefChallengeRecipe()
            {
                Slot = item.Slot,
                RecipeId = item.RecipeId,
                Shiny = item.Shiny,
                Completed = item.Completed,
                ShowHintRemainTime = item.ShowHintRemainTime
            };
        }

        public static IEnumerable<UserChefChallengeRecipe> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.UserChefChallengeRecipe>().ToList().Select(Map).ToList();
        }

        public static void Save(UserChefChallengeRecipe item)
        {
            var record = ToRecord(item);
            if (IDataAccessObjectExtensionMethods.Connection.Update(record) == 0)
            {
                IDataAccessObjectExtensionMethods.Connection.Insert(record);
            }
        }
    }
}

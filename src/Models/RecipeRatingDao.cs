/*
 * Reads every DB.RecipeRating row into a business RecipeRating.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class RecipeRatingDao
    {
        private static RecipeRating Map(DB.RecipeRating record)
        {
            return new RecipeRating()
            {
                RecipeRatingId = record.RecipeRatingId,
                Rating = record.Rating,
                RequireFV = record.RequireFV,
                ServeCoinMultiplier = record.ServeCoinMultiplier
            };
        }

        public static IEnumerable<RecipeRating> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.RecipeRating>().ToList().Select(Map).ToList();
        }
    }
}

/*
 * Reads every DB.Recipe row into a business Recipe.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    /// <summary>
    /// Holds no state and has no Save, so it only reads; nothing is cached, and each GetAll call
    /// goes back to the database.
    /// </summary>
    public static class RecipeDao
    {
        /// <summary>
        /// Copies each column one to one into a new Recipe, so one table row gives exactly one
        /// business object.
        /// </summary>
        private static Recipe Map(DB.Recipe record)
        {
            // The object initializer runs after the constructor, so these copied values replace
            // any defaults Recipe sets.
            return new Recipe()
            {
                RecipeId = record.RecipeId,
                Icon = record.Icon,
                IngredientGroup = record.IngredientGroup,
                TagGroup = record.TagGroup,
                ToolType = record.ToolType,
                UnlockDinerLevel = record.UnlockDinerLevel,
                ServeCoin = record.ServeCoin,
                ShowHintTime = record.ShowHintTime,
                RequireGemStep = record.RequireGemStep
            };
        }

        /// <summary>
        /// A second call builds new objects, so results from two calls are never the same
        /// instances; an empty table gives an empty list.
        /// </summary>
        public static IEnumerable<Recipe> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.Recipe>().ToList().Select(Map).ToList();
        }
    }
}

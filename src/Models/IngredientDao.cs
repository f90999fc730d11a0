/*
 * Reads every DB.Ingredient row and copies all twelve fields into a business-layer Ingredient,
 * including unlock level, sort order, rarity, pattern data, gacha FV gain and starting quantity.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class IngredientDao
    {
        private static Ingredient Map(DB.Ingredient record)
        {
            return new Ingredient()
            {
                IngredientId = record.IngredientId,
                UnlockDinerLevel = record.UnlockDinerLevel,
                SortOrder = record.SortOrder,
                IngredientType = record.IngredientType,
                Rarity = record.Rarity,
                Icon = record.Icon,
                RequireDiscoverPattern = record.RequireDiscoverPattern,
                Pattern = record.Pattern,
                PatternHeight = record.PatternHeight,
                PatternWidth = record.PatternWidth,
                GachaFVGain = record.GachaFVGain,
                InitQuantity = record.InitQuantity
            };
        }

        public static IEnumerable<Ingredient> GetAll()
        {
            // The result is not ordered by SortOrder. Callers that need that order must sort it
            // themselves.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.Ingredient>().ToList().Select(Map);
        }
    }
}

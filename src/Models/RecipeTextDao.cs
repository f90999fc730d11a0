/*
 * Reads every DB.RecipeText row into a business RecipeText with all its language columns.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class RecipeTextDao
    {
        private static RecipeText Map(DB.RecipeText record)
        {
            return new RecipeText()
            {
                RecipeTextId = record.RecipeTextId,
                RecipeId = record.RecipeId,
                RecipeTextType = record.RecipeTextType,
                TextEN = record.TextEN,
                TextZHTW = record.TextZHTW,
                TextZHCN = record.TextZHCN,
                TextJP = record.TextJP,
                TextKR = record.TextKR,
                TextFR = record.TextFR,
                TextRU = record.TextRU
            };
        }

        public static IEnumerable<RecipeText> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.RecipeText>().ToList().Select(Map).ToList();
        }
    }
}

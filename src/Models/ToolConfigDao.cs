/*
 * Reads every DB.ToolConfig row into a business ToolConfig.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class ToolConfigDao
    {
        private static ToolConfig Map(DB.ToolConfig record)
        {
            return new ToolConfig()
            {
                ToolConfigId = record.ToolConfigId,
                ToolType = record.ToolType,
                IngredientRarity = record.IngredientRarity,
                DishCount = record.DishCount
            };
        }

        public static IEnumerable<ToolConfig> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.ToolConfig>().ToList().Select(Map).ToList();
        }
    }
}

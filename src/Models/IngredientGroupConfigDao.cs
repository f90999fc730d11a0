/*
 * Reads every DB.IngredientGroupConfig row and copies its id, IngredientGroup and IngredientType
 * into a business-layer IngredientGroupConfig.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class IngredientGroupConfigDao
    {
        private static IngredientGroupConfig Map(DB.IngredientGroupConfig record)
        {
            return new IngredientGroupConfig()
            {
                IngredientGroupConfigId = record.IngredientGroupConfigId,
                IngredientGroup = record.IngredientGroup,
                IngredientType = record.IngredientType
            };
        }

        public static IEnumerable<IngredientGroupConfig> GetAll()
        {
            // Each row becomes one item. A group linked to several ingredient types appears once
            // per type and is not merged.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.IngredientGroupConfig>().ToList().Select(Map);
        }
    }
}

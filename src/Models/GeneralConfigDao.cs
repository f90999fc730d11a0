/*
 * Reads every DB.GeneralConfig row and copies its id, Key and Value into a business-layer
 * GeneralConfig.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class GeneralConfigDao
    {
        private static GeneralConfig Map(DB.GeneralConfig record)
        {
            return new GeneralConfig()
            {
                GeneralConfigId = record.GeneralConfigId,
                Key = record.Key,
                Value = record.Value
            };
        }

        public static IEnumerable<GeneralConfig> GetAll()
        {
            // Rows are returned in the order SQLite gives them. Duplicate keys are not merged and
            // come through as separate items.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.GeneralConfig>().ToList().Select(Map);
        }
    }
}

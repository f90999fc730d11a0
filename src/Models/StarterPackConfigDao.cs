/*
 * Reads every DB.StarterPackConfig row into a business StarterPackConfig.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    /// <summary>
    /// Read-only access to starter pack rows, with no cache between calls.
    /// </summary>
    public static class StarterPackConfigDao
    {
        /// <summary>
        /// YesNextStarterPackConfigId and NoNextStarterPackConfigId are copied as plain ids; Map
        /// does not follow them to other rows.
        /// </summary>
        private static StarterPackConfig Map(DB.StarterPackConfig record)
        {
            // Each row gets its own new object, with AutoPopup copied unchanged.
            return new StarterPackConfig()
            {
                StarterPackConfigId = record.StarterPackConfigId,
                StoreProductId = record.StoreProductId,
                YesNextStarterPackConfigId = record.YesNextStarterPackConfigId,
                NoNextStarterPackConfigId = record.NoNextStarterPackConfigId,
                AutoPopup = record.AutoPopup
            };
        }

        /// <summary>
        /// Loads every row, then maps each one, so the result holds all starter packs.
        /// </summary>
        public static IEnumerable<StarterPackConfig> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.StarterPackConfig>().ToList().Select(Map).ToList();
        }
    }
}

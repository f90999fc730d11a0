/*
 * Reads every DB.InventoryLevel row and copies its level, count, upgrade currency type and upgrade
 * amount into a business-layer InventoryLevel.
 */
using System;
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class InventoryLevelDao
    {
        private static InventoryLevel Map(DB.InventoryLevel record)
        {
            return new InventoryLevel()
            {
                Level = record.Level,
                Count = record.Count,
                UpgradeCurrencyType = record.UpgradeCurrencyType,
                UpgradeCurrencyAmount = record.UpgradeCurrencyAmount
            };
        }

        public static IEnumerable<InventoryLevel> GetAll()
        {
            // Levels come back in SQLite's row order, not sorted. The mapping to new objects runs
            // on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.InventoryLevel>().ToList().Select(Map);
        }
    }
}

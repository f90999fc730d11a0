/*
 * Reads every DB.RushGemConfig row into a business RushGemConfig.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class RushGemConfigDao
    {
        private static RushGemConfig Map(DB.RushGemConfig record)
        {
            return new RushGemConfig()
            {
                RushGemId = record.RushGemId,
                RemainTime = record.RemainTime,
                SecondPerGem = record.SecondPerGem
            };
        }

        public static IEnumerable<RushGemConfig> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.RushGemConfig>().ToList().Select(Map).ToList();
        }
    }
}

/*
 * Reads every DB.PlayerSkillLevel row and copies the skill id, level, amount and upgrade cost into
 * a business-layer PlayerSkillLevel.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class PlayerSkillLevelDao
    {
        private static PlayerSkillLevel Map(DB.PlayerSkillLevel record)
        {
            return new PlayerSkillLevel()
            {
                PlayerSkillLevelId = record.PlayerSkillLevelId,
                PlayerSkillId = record.PlayerSkillId,
                Level = record.Level,
                Amount = record.Amount,
                UpgradeCurrencyType = record.UpgradeCurrencyType,
                UpgradeCurrencyAmount = record.UpgradeCurrencyAmount
            };
        }

        public static IEnumerable<PlayerSkillLevel> GetAll()
        {
            // Rows for all skills come back together. Grouping by PlayerSkillId or ordering by
            // Level is left to the caller.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.PlayerSkillLevel>().ToList().Select(Map);
        }
    }
}

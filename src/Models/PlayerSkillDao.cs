/*
 * Reads every DB.PlayerSkill row and copies its id, icon, unlock diner level and Order into a
 * business-layer PlayerSkill.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class PlayerSkillDao
    {
        private static PlayerSkill Map(DB.PlayerSkill record)
        {
            return new PlayerSkill()
            {
                PlayerSkillId = record.PlayerSkillId,
                Icon = record.Icon,
                UnlockDinerLevel = record.UnlockDinerLevel,
                Order = record.Order
            };
        }

        public static IEnumerable<PlayerSkill> GetAll()
        {
            // Order is copied but not applied. Items come back in SQLite's row order.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.PlayerSkill>().ToList().Select(Map);
        }
    }
}

/*
 * Reads every DB.Tool row into a business Tool.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    /// <summary>
    /// Read-only access to tool rows; unlike the user DAOs it has no Save.
    /// </summary>
    public static class ToolDao
    {
        /// <summary>
        /// Copies each column into a new Tool; UnlockType and UnlockRequireAmount pass through
        /// unchanged, with no unlock check here.
        /// </summary>
        private static Tool Map(DB.Tool record)
        {
            // Order is copied as a value only; nothing here sorts by it or checks it.
            return new Tool()
            {
                ToolId = record.ToolId,
                ToolType = record.ToolType,
                Rarity = record.Rarity,
                Order = record.Order,
                UnlockDinerLevel = record.UnlockDinerLevel,
                UnlockType = record.UnlockType,
                UnlockRequireAmount = record.UnlockRequireAmount,
                GachaTime = record.GachaTime,
                ToolSkillType = record.ToolSkillType,
                ToolSkillAmount = record.ToolSkillAmount,
                AnimatorName = record.AnimatorName,
                Icon = record.Icon
            };
        }

        /// <summary>
        /// Queries the table again on every call and returns all tool types together; callers
        /// filter by ToolType themselves.
        /// </summary>
        public static IEnumerable<Tool> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.Tool>().ToList().Select(Map).ToList();
        }
    }
}

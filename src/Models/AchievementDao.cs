/*
 * Reads every row of the achievement table through the shared static connection and turns each
 * DB.Achievement record into a business Achievement. GetAll runs the query at once with ToList but
 * maps lazily, so each enumeration of its result builds fresh business objects from the rows
 * already loaded.
 */
using QUARENEX.Models.DB;
using Melsatra.Data;
using System.Collections.Generic;
using System.Linq;

namespace QUARENEX.Models
{
    public static class AchievementDao
    {
        #region Map
        private static QUARENEX.Business.Achievement Map(Achievement record)
        {
            return new QUARENEX.Business.Achievement()
            {
                AchievementId = record.AchievementId,
                Order = record.Order,
                AchievementType = record.AchievementType,
                Level = record.Level,
                Amount = record.Amount,
                IOSAchievementId = record.IOSAchievementId,
                GooglePlayAchievementId = record.GooglePlayAchievementId,
                RewardCurrencyType = record.RewardCurrencyType,
                RewardCurrencyAmount = record.RewardCurrencyAmount,
                Icon = record.Icon
            };
        }
        #endregion

        #region Select

        public static IEnumerable<QUARENEX.Business.Achievement> GetAll()
        {
            // No ordering is requested, so callers that need the Order sequence must sort the
            // result themselves.
            return IDataAccessObjectExtensionMethods.Connection.Table<Achievement>().ToList().Select(Map);
        }
        #endregion
    }
}

/*
 * Reads every DB.FoodQuizConfig row and copies it into a business-layer FoodQuizConfig. This
 * covers the NPC, the diner level range, the recipe count, the reward currency and the bonus
 * reward.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class FoodQuizConfigDao
    {
        private static FoodQuizConfig Map(DB.FoodQuizConfig record)
        {
            return new FoodQuizConfig()
            {
                FoodQuizConfigId = record.FoodQuizConfigId,
                NpcId = record.NpcId,
                StartDinerLevel = record.StartDinerLevel,
                EndDinerLevel = record.EndDinerLevel,
                RecipeCount = record.RecipeCount,
                RewardCurrencyType = record.RewardCurrencyType,
                MatchTagReward = record.MatchTagReward,
                BonusReward = record.BonusReward
            };
        }

        public static IEnumerable<FoodQuizConfig> GetAll()
        {
            // StartDinerLevel and EndDinerLevel are copied without checking their order. Mapping
            // runs again each time the result is enumerated, but the query does not.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.FoodQuizConfig>().ToList().Select(Map);
        }
    }
}

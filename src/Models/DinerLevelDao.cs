/*
 * Reads every DB.DinerLevel row and copies each into a business-layer DinerLevel with its level,
 * reward group, normal gacha energy and both chef challenge NPC ids.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class DinerLevelDao
    {
        private static DinerLevel Map(DB.DinerLevel record)
        {
            return new DinerLevel()
            {
                Level = record.Level,
                RewardGroup = record.RewardGroup,
                NormalGachaEnergy = record.NormalGachaEnergy,
                ChefChallengeBubbleNpcId = record.ChefChallengeBubbleNpcId,
                ChefChallengeNpcId = record.ChefChallengeNpcId
            };
        }

        public static IEnumerable<DinerLevel> GetAll()
        {
            // ToList runs the query immediately and keeps all rows in memory. Select then maps
            // lazily, so each enumeration builds new DinerLevel objects without querying again.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.DinerLevel>().ToList().Select(Map);
        }
    }
}

/*
 * Reads every DB.Reward row into a business Reward, for all reward groups.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class RewardDao
    {
        private static Reward Map(DB.Reward record)
        {
            return new Reward()
            {
                RewardId = record.RewardId,
                RewardGroup = record.RewardGroup,
                RewardType = record.RewardType,
                RewardReferenceId = record.RewardReferenceId,
                RewardAmount = record.RewardAmount,
                RewardDuration = record.RewardDuration
            };
        }

        public static IEnumerable<Reward> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.Reward>().ToList().Select(Map).ToList();
        }
    }
}

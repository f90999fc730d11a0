/*
 * Reads every DB.MagicPowderEffect row and copies its id, effect type, amount, icon and weight
 * into a business-layer MagicPowderEffect.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class MagicPowderEffectDao
    {
        private static MagicPowderEffect Map(DB.MagicPowderEffect record)
        {
            return new MagicPowderEffect()
            {
                MagicPowderEffectId = record.MagicPowderEffectId,
                EffectType = record.EffectType,
                Amount = record.Amount,
                Icon = record.Icon,
                Weight = record.Weight
            };
        }

        public static IEnumerable<MagicPowderEffect> GetAll()
        {
            // Weights are passed through as stored and are not normalized. Any weighted pick over
            // the result must total them itself.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.MagicPowderEffect>().ToList().Select(Map);
        }
    }
}

/*
 * Reads every DB.Npc row and keeps only NpcId and UnlockDinerLevel in the business-layer Npc.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class NpcDao
    {
        private static Npc Map(DB.Npc record)
        {
            return new Npc()
            {
                NpcId = record.NpcId,
                UnlockDinerLevel = record.UnlockDinerLevel
            };
        }

        public static IEnumerable<Npc> GetAll()
        {
            // The full table is loaded into memory before mapping.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.Npc>().ToList().Select(Map);
        }
    }
}

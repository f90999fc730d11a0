/*
 * Reads every DB.TriggerEvent row into a business TriggerEvent.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    /// <summary>
    /// Stateless reader for trigger events, with no filtering by diner level.
    /// </summary>
    public static class TriggerEventDao
    {
        /// <summary>
        /// StartDinerLevel and EndDinerLevel are copied as stored, with no check of their order;
        /// NpcId stays a plain id.
        /// </summary>
        private static TriggerEvent Map(DB.TriggerEvent record)
        {
            // InputType, InputAmount and RewardTriggerCount are copied unchanged for whatever code
            // reads the events.
            return new TriggerEvent()
            {
                TriggerEventId = record.TriggerEventId,
                StartDinerLevel = record.StartDinerLevel,
                EndDinerLevel = record.EndDinerLevel,
                TriggerEventType = record.TriggerEventType,
                NpcId = record.NpcId,
                InputType = record.InputType,
                InputAmount = record.InputAmount,
                RewardTriggerCount = record.RewardTriggerCount
            };
        }

        /// <summary>
        /// Builds all business objects at once; an empty table gives an empty list.
        /// </summary>
        public static IEnumerable<TriggerEvent> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.TriggerEvent>().ToList().Select(Map).ToList();
        }
    }
}

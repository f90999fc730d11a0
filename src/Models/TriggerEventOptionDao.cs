/*
 * Reads every DB.TriggerEventOption row into a business TriggerEventOption.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    /// <summary>
    /// Read-only access to trigger event options; it gives no lookup by event.
    /// </summary>
    public static class TriggerEventOptionDao
    {
        /// <summary>
        /// TriggerEventId links back to the event by id only; Map does not join the two.
        /// </summary>
        private static TriggerEventOption Map(DB.TriggerEventOption record)
        {
            // Weight, OutputRating and OutputAmount are copied as stored; nothing here normalises
            // weights or checks amounts.
            return new TriggerEventOption()
            {
                TriggerEventOptionId = record.TriggerEventOptionId,
                TriggerEventId = record.TriggerEventId,
                Weight = record.Weight,
                OptionType = record.OptionType,
                OutputType = record.OutputType,
                OutputReferenceId = record.OutputReferenceId,
                OutputRating = record.OutputRating,
                OutputAmount = record.OutputAmount,
                Icon = record.Icon
            };
        }

        /// <summary>
        /// Returns every option for every event in one list, so callers group or filter by
        /// TriggerEventId themselves.
        /// </summary>
        public static IEnumerable<TriggerEventOption> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.TriggerEventOption>().ToList().Select(Map).ToList();
        }
    }
}

/*
 * Maps trigger_event_option, the options belonging to a trigger event. Each has a float weight, an
 * option type, and an output described by type, reference id, rating, float amount and icon.
 */
using Melsatra.Data;
using SQLite4Unity3d;
using UnityEngine;

namespace QUARENEX.Models.DB
{
    [Table ("trigger_event_option")]
    public class TriggerEventOption:IDataAccessObject
    {
        #region Properties
        [Column("trigger_event_option_id"), AutoIncrement, PrimaryKey]
        public int TriggerEventOptionId { get; set; }

        /// <summary>
        /// Indexed, so loading all options of one event avoids a table scan. Several rows per event
        /// are allowed.
        /// </summary>
        [Column("trigger_event_id"), Indexed]
        public int TriggerEventId { get; set; }

        [Column("weight")]
        public float Weight { get; set; }

        [Column("option_type")]
        public string OptionType { get; set; }
        
        [Column("output_type")]
        public string OutputType { get; set; }

        [Column("output_reference_id")]
        public int OutputReferenceId { get; set; }

        [Column("output_rating")]
        public int OutputRating { get; set; }

        [Column("output_amount")]
        public float OutputAmount { get; set; }

        [Column("icon")]
        public string Icon { get; set; }
		#endregion
	}
}

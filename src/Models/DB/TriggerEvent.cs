/*
 * Maps the trigger_event table, the row that the character, option, scene and text tables point to
 * through TriggerEventId. It holds a diner-level span, an event type, an npc id, an input type and
 * amount, and a reward trigger count.
 */
using Melsatra.Data;
using SQLite4Unity3d;
using UnityEngine;

namespace QUARENEX.Models.DB
{
    [Table("trigger_event")]
    public class TriggerEvent : IDataAccessObject
    {

        #region Properties
        /// <summary>
        /// The data supplies these ids; SQLite does not generate them.
        /// </summary>
        [Column("trigger_event_id"), PrimaryKey]
        public int TriggerEventId { get; set; }

        [Column("start_diner_level")]
        public int StartDinerLevel { get; set; }

        [Column("end_diner_level")]
        public int EndDinerLevel { get; set; }
        
        [Column("trigger_event_type")]
        public string TriggerEventType { get; set; }

        [Column("npc_id")]
        public int NpcId { get; set; }

        [Column("input_type")]
        public string InputType { get; set; }
       
        [Column("input_amount")]
        public int InputAmount { get; set; }

        [Column("reward_trigger_count")]
        public int RewardTriggerCount { get; set; }

		
		#endregion
	}
}

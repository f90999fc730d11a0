/*
 * Maps trigger_event_text: texts of a trigger event by text type, with one column per language.
 * Adding a language means adding both a column and a property.
 */
using Melsatra.Data;
using SQLite4Unity3d;
using UnityEngine;

namespace QUARENEX.Models.DB
{
    [Table("trigger_event_text")]
    public class TriggerEventText:IDataAccessObject
    {
        #region Properties
        [Column("trigger_event_text_id"), AutoIncrement, PrimaryKey]
        public int TriggerEventTextId { get; set; }

        /// <summary>
        /// This id has no index, unlike the other trigger-event tables, so filtering by it reads
        /// every row.
        /// </summary>
        [Column("trigger_event_id")]
        public int TriggerEventId { get; set; }

        [Column("trigger_event_text_type")]
        public string TriggerEventTextType { get; set; }


        [Column("text_en")]
        public string TextEN { get; set; }

        [Column("text_zhtw")]
        public string TextZHTW { get; set; }

        [Column("text_zhcn")]
        public string TextZHCN { get; set; }

        [Column("text_jp")]
        public string TextJP { get; set; }

        [Column("text_kr")]
        public string TextKR { get; set; }
        
        [Column("text_fr")]
        public string TextFR { get; set; }

        [Column("text_ru")]
        public string TextRU { get; set; }


		#endregion
	}
}

/*
 * Maps tutorial_text: lines grouped under an indexed tutorial name, each with an npc id and the
 * same seven language columns as the other text tables.
 */
using Melsatra.Data;
using SQLite4Unity3d;
using UnityEngine;

namespace QUARENEX.Models.DB
{
    [Table("tutorial_text")]
    public class TutorialText: IDataAccessObject
    {
        #region Properties
        [Column("tutorial_text_id"), PrimaryKey, AutoIncrement]
        public int TutorialTextId { get; set; }

        /// <summary>
        /// The index is not unique, so one tutorial name can hold many lines, and only the
        /// generated id tells them apart.
        /// </summary>
        [Column("tutorial_name"), Indexed]
        public string TutorialName { get; set; }

        [Column("npc_id")]
        public int NpcId { get; set; }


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

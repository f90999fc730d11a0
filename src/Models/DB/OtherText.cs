/*
 * Localized strings for miscellaneous game text, looked up by text type and reference id, with one
 * column each for English, traditional and simplified Chinese, Japanese, Korean, French and
 * Russian.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("other_text")]
    public class OtherText : IDataAccessObject
    {
        [PrimaryKey, AutoIncrement, Column("other_text_id")]
        public int OtherTextId { get; set; }

        [Indexed, Column("other_text_type")]
        public string OtherTextType { get; set; }

        [Indexed, Column("reference_id")]
        public int ReferenceId { get; set; }

        /// <summary>
        /// A NULL cell reads back as a null string, so a missing translation arrives as null rather
        /// than empty.
        /// </summary>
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
    }
}

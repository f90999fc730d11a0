/*
 * Maps ui_text, which finds interface strings by an indexed name and holds one translation per
 * language column.
 */
using Melsatra.Data;
using SQLite4Unity3d;
namespace QUARENEX.Models.DB
{
    [Table("ui_text")]
    public class UIText : IDataAccessObject
    {
        #region Properties
        [Column("ui_text_id"), AutoIncrement, PrimaryKey]
        public int UITextId { get; set; }

        /// <summary>
        /// The index does not make names unique, so a duplicate name returns more than one row and
        /// the reader decides which one to use.
        /// </summary>
        [Column("ui_text_name"), Indexed]
        public string UITextName { get; set; }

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

/*
 * Localized recipe strings in seven language columns, indexed by recipe id and text type so one
 * recipe can have several kinds of text.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("recipe_text")]
    public class RecipeText : IDataAccessObject
    {
        [PrimaryKey, AutoIncrement, Column("recipe_text_id")]
        public int RecipeTextId { get; set; }

        /// <summary>
        /// A plain integer; sqlite-net does not check that a matching recipe row exists.
        /// </summary>
        [Indexed, Column("recipe_id")]
        public int RecipeId { get; set; }

        [Indexed, Column("recipe_text_type")]
        public string RecipeTextType { get; set; }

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

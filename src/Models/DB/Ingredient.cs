/*
 * Row shape of an ingredient: unlock level, sort order, type, rarity and icon, a discovery pattern
 * with its height and width, gacha FV gain and initial quantity.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("ingredient")]
    public class Ingredient : IDataAccessObject
    {
        /// <summary>
        /// PrimaryKey without AutoIncrement: ingredient ids come from the data, not from SQLite.
        /// </summary>
        [PrimaryKey, Column("ingredient_id")]
        public int IngredientId { get; set; }

        [Column("unlock_diner_level")]
        public int UnlockDinerLevel { get; set; }

        [Column("sort_order")]
        public int SortOrder { get; set; }

        [Column("ingredient_type")]
        public string IngredientType { get; set; }

        [Column("rarity")]
        public int Rarity { get; set; }

        [Column("icon")]
        public string Icon { get; set; }

        /// <summary>
        /// Stored as an integer, this reads as true only when the value is exactly 1.
        /// </summary>
        [Column("require_discover_pattern")]
        public bool RequireDiscoverPattern { get; set; }

        [Column("pattern")]
        public string Pattern { get; set; }

        [Column("pattern_height")]
        public int PatternHeight { get; set; }

        [Column("pattern_width")]
        public int PatternWidth { get; set; }

        [Column("gacha_fv_gain")]
        public int GachaFVGain { get; set; }

        [Column("init_quantity")]
        public int InitQuantity { get; set; }
    }
}

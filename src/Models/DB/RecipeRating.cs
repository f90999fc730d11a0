/*
 * Rating tiers for recipes: each rating carries a required FV and a float serve coin multiplier.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("recipe_rating")]
    public class RecipeRating : IDataAccessObject
    {
        [PrimaryKey, AutoIncrement, Column("recipe_rating_id")]
        public int RecipeRatingId { get; set; }

        /// <summary>
        /// Indexed for lookup, but not unique.
        /// </summary>
        [Indexed, Column("rating")]
        public int Rating { get; set; }

        [Column("require_fv")]
        public int RequireFV { get; set; }

        [Column("serve_coin_multiplier")]
        public float ServeCoinMultiplier { get; set; }
    }
}

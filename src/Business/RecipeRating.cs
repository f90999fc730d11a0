/*
 * A recipe star rating from the config: the FV it needs and its serve coin multiplier.
 */

namespace QUARENEX.Business
{
    public class RecipeRating
    {
        public int RecipeRatingId { get; set; }
        public int Rating { get; set; }
        public int RequireFV { get; set; }
        public float ServeCoinMultiplier { get; set; }
    }
}

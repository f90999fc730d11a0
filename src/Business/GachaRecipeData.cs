/*
 * The outcome of one dish collected from a cook spot: the recipe, the chef challenge slot it
 * filled (or null), shiny and new flags, the rating and FV before and after with their progress
 * fractions, gem step progress and the magic powder effect (or null) with its refunded ingredient.
 */
namespace QUARENEX.Business
{
    public class GachaRecipeData
    {
        public UserRecipe UserRecipe { get; set; }
        public UserChefChallengeRecipe UserChefChallengeRecipe { get; set; }
        public bool IsShiny { get; set; }
        public bool IsNew { get; set; }
        public bool EarnGemStep { get; set; }
        public int FromRating { get; set; }
        public int ToRating { get; set; }
        public int FromFV { get; set; }
        public int ToFV { get; set; }
        public int FromNumerator { get; set; }
        public int FromDenominator { get; set; }
        public int ToNumerator { get; set; }
        public int ToDenominator { get; set; }
        public int ChefChallengeRecipeProgress { get; set; }
        public MagicPowderEffect MagicPowderEffect { get; set; }
        public int RefundIngredientId { get; set; }
    }
}

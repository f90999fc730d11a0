/*
 * The player's progress on one recipe (FV, rating, hint, gem steps), with its config row, its
 * current and next rating (next is null at the top), its tags and its two ingredient types.
 */
using System.Collections.Generic;

namespace QUARENEX.Business
{
    public class UserRecipe : BaseBusinessObject
    {
        public int RecipeId { get; set; }
        public int FV { get; set; }
        public int GachaCount { get; set; }
        public int RecipePoolGachaCount { get; set; }
        public int Rating { get; set; }
        private bool _showHint;
        public bool ShowHint { get { return _showHint; } set { SetProperty(ref _showHint, value); } }
        public bool IsUnlocked { get; set; }
        public bool ShinyDiscovered { get; set; }
        private bool _isNew;
        public bool IsNew { get { return _isNew; } set { SetProperty(ref _isNew, value); } }
        public int GemStep { get; set; }
        public Recipe Recipe { get; set; }
        public RecipeRating CurrentRecipeRating { get; set; }
        public RecipeRating NextRecipeRating { get; set; }
        public List<Tag> TagList { get; set; }
        public IngredientGroupConfig Ingredient1 { get; set; }
        public IngredientGroupConfig Ingredient2 { get; set; }
    }
}

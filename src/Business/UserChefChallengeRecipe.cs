/*
 * The state of one chef challenge slot: the recipe tied to it, shiny, completed and the hint
 * timer, with the slot's config row for the challenged level and the recipe.
 */

namespace QUARENEX.Business
{
    public class UserChefChallengeRecipe : BaseBusinessObject
    {
        public int Slot { get; set; }
        public int RecipeId { get; set; }
        public bool Shiny { get; set; }
        private bool _completed;
        public bool Completed { get { return _completed; } set { SetProperty(ref _completed, value); } }
        private int _showHintRemainTime;
        public int ShowHintRemainTime { get { return _showHintRemainTime; } set { SetProperty(ref _showHintRemainTime, value); } }
        public ChefChallengeRecipe ChefChallengeRecipe { get; set; }
        public Recipe Recipe { get; set; }
    }
}

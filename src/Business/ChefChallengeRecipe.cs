/*
 * One slot of a diner level's chef challenge from the config: what kind of dish it asks for, the
 * tool type, a tag reference and the rating wanted.
 */

namespace QUARENEX.Business
{
    public class ChefChallengeRecipe
    {
        public int ChefChallengeRecipeId { get; set; }
        public int DinerLevel { get; set; }
        public int Slot { get; set; }
        public string ChefChallengeType { get; set; }
        public string ToolType { get; set; }
        public int ReferenceId { get; set; }
        public int Rating { get; set; }
        public int CutsceneOrder { get; set; }
    }
}

/*
 * A recipe from the config: icon, ingredient and tag groups, tool type, unlock level, serve price,
 * hint time and gem steps.
 */

namespace QUARENEX.Business
{
    public class Recipe
    {
        public int RecipeId { get; set; }
        public string Icon { get; set; }
        public int IngredientGroup { get; set; }
        public int TagGroup { get; set; }
        public string ToolType { get; set; }
        public int UnlockDinerLevel { get; set; }
        public int ServeCoin { get; set; }
        public int ShowHintTime { get; set; }
        public int RequireGemStep { get; set; }
    }
}

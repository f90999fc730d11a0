/*
 * An ingredient from the config: type, rarity, icon, tile pattern, gacha FV gain and starting
 * quantity.
 */

namespace QUARENEX.Business
{
    public class Ingredient
    {
        public int IngredientId { get; set; }
        public int UnlockDinerLevel { get; set; }
        public int SortOrder { get; set; }
        public string IngredientType { get; set; }
        public int Rarity { get; set; }
        public string Icon { get; set; }
        public bool RequireDiscoverPattern { get; set; }
        public string Pattern { get; set; }
        public int PatternHeight { get; set; }
        public int PatternWidth { get; set; }
        public int GachaFVGain { get; set; }
        public int InitQuantity { get; set; }
    }
}

/*
 * How many dishes a tool type makes for an ingredient rarity.
 */

namespace QUARENEX.Business
{
    public class ToolConfig
    {
        public int ToolConfigId { get; set; }
        public string ToolType { get; set; }
        public int IngredientRarity { get; set; }
        public int DishCount { get; set; }
    }
}

/*
 * One ingredient type of a recipe's ingredient group from the config.
 */

namespace QUARENEX.Business
{
    public class IngredientGroupConfig
    {
        public int IngredientGroupConfigId { get; set; }
        public int IngredientGroup { get; set; }
        public string IngredientType { get; set; }
    }
}

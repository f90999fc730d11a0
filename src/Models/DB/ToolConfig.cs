/*
 * Maps tool_config, which gives a dish count for each pair of tool type and ingredient rarity.
 * Neither column is indexed or unique, so duplicate pairs can coexist.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("tool_config")]
    public class ToolConfig : IDataAccessObject
    {
        #region Properties
        [Column("tool_config_id"), AutoIncrement, PrimaryKey]
        public int ToolConfigId { get; set; }

        [Column("tool_type")]
        public string ToolType { get; set; }

        [Column("ingredient_rarity")]
        public int IngredientRarity { get; set; }

        [Column("dish_count")]
        public int DishCount { get; set; }
        #endregion
    }
}

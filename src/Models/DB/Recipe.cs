/*
 * Row shape of a recipe: icon, ingredient and tag group numbers, tool type, unlock diner level,
 * serve coin, hint time and gem step requirement.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("recipe")]
    public class Recipe : IDataAccessObject
    {
        [PrimaryKey, AutoIncrement, Column("recipe_id")]
        public int RecipeId { get; set; }

        [Column("icon")]
        public string Icon { get; set; }

        /// <summary>
        /// IngredientGroup and TagGroup are plain integers with no declared foreign key, so
        /// sqlite-net enforces no link to other tables.
        /// </summary>
        [Column("ingredient_group")]
        public int IngredientGroup { get; set; }

        [Column("tag_group")]
        public int TagGroup { get; set; }

        [Column("tool_type")]
        public string ToolType { get; set; }

        [Column("unlock_diner_level")]
        public int UnlockDinerLevel { get; set; }

        [Column("serve_coin")]
        public int ServeCoin { get; set; }

        [Column("show_hint_time")]
        public int ShowHintTime { get; set; }

        [Column("require_gem_step")]
        public int RequireGemStep { get; set; }
    }
}

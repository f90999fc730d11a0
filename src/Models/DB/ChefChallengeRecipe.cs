/*
 * Row shape for chef challenge recipes, keyed by an auto-increment id and indexed on diner level
 * and slot so rows can be looked up by those two values.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("chef_challenge_recipe")]
    public class ChefChallengeRecipe : IDataAccessObject
    {
        [PrimaryKey, AutoIncrement, Column("chef_challenge_recipe_id")]
        public int ChefChallengeRecipeId { get; set; }

        /// <summary>
        /// These indexes are created only when sqlite-net creates the table, and since they are not
        /// unique they allow duplicate values.
        /// </summary>
        [Indexed, Column("diner_level")]
        public int DinerLevel { get; set; }

        [Indexed, Column("slot")]
        public int Slot { get; set; }

        [Column("chef_challenge_type")]
        public string ChefChallengeType { get; set; }

        [Column("tool_type")]
        public string ToolType { get; set; }

        [Column("reference_id")]
        public int ReferenceId { get; set; }

        [Column("rating")]
        public int Rating { get; set; }

        [Column("cutscene_order")]
        public int CutsceneOrder { get; set; }
    }
}

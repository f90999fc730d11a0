/*
 * Maps user_chef_challenge_recipe, the saved chef challenge: one row per slot with a recipe id,
 * shiny and completed flags, and a hint timer.
 */
using Melsatra.Data;
using SQLite4Unity3d;
namespace QUARENEX.Models.DB
{
    [Table("user_chef_challenge_recipe")]
    public class UserChefChallengeRecipe : IDataAccessObject
    {
        #region Properties

        /// <summary>
        /// Slot is the key, so each slot holds one recipe at a time.
        /// </summary>
        [Column("slot"), PrimaryKey]
        public int Slot { get; set; }

        [Column("recipe_id")]
        public int RecipeId { get; set; }

        [Column("shiny")]
        public bool Shiny { get; set; }

        [Column("completed")]
        public bool Completed { get; set; }
        [Column("show_hint_remain_time")]
        public int ShowHintRemainTime { get; set; }
        #endregion
    }
}

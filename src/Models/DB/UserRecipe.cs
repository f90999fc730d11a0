/*
 * Maps a user_recipe row with the player's progress on one recipe: FV, two gacha counters, rating,
 * unlock, hint, shiny and new flags, and a gem step. RecipeId is a caller-supplied key, so a
 * second insert with the same id violates the primary key.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [SQLite4Unity3d.Table("user_recipe")]
    public class UserRecipe : IDataAccessObject
    {
        [SQLite4Unity3d.Column("recipe_id")]
        [SQLite4Unity3d.PrimaryKey]
        public int RecipeId
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("fv")]
        public int FV
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("gacha_count")]
        public int GachaCount
        {
            get;
            set;
        }

        /// <summary>
        /// RecipePoolGachaCount has its own column next to GachaCount. Nothing here links the two
        /// counters.
        /// </summary>
        [SQLite4Unity3d.Column("recipe_pool_gacha_count")]
        public int RecipePoolGachaCount
        {
            get;
            set;
        }

        /// <summary>
        /// Rating is an unbounded int. Any range it must stay within is kept by the code that sets
        /// it.
        /// </summary>
        [SQLite4Unity3d.Column("rating")]
        public int Rating
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("show_hint")]
        public bool ShowHint
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("is_unlocked")]
        public bool IsUnlocked
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("shiny_discovered")]
        public bool ShinyDiscovered
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("is_new")]
        public bool IsNew
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("gem_step")]
        public int GemStep
        {
            get;
            set;
        }
    }
}

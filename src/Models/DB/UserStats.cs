/*
 * Maps a user_stats row of lifetime counters and one-time flags: cheat use, quiz wins, magic
 * powder uses, cook counts and share-button state.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [SQLite4Unity3d.Table("user_stats")]
    public class UserStats : IDataAccessObject
    {
        [SQLite4Unity3d.Column("user_stats_id")]
        [SQLite4Unity3d.AutoIncrement]
        [SQLite4Unity3d.PrimaryKey]
        public int UserStatsId
        {
            get;
            set;
        }

        /// <summary>
        /// UsedCheat is a plain bool. Once set to true, nothing in this class resets it.
        /// </summary>
        [SQLite4Unity3d.Column("used_cheat")]
        public bool UsedCheat
        {
            get;
            set;
        }

        /// <summary>
        /// The counters are ints with no upper bound here. Incrementing past int range would wrap
        /// unless the caller checks for it.
        /// </summary>
        [SQLite4Unity3d.Column("win_food_quiz_count")]
        public int WinFoodQuizCount
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("use_magic_powder_count")]
        public int UseMagicPowderCount
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("cook_count")]
        public int CookCount
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("shiny_cook_count")]
        public int ShinyCookCount
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("level_dish_count")]
        public int LevelDishCount
        {
            get;
            set;
        }

        /// <summary>
        /// These two flags are saved separately, so the button having been shown does not imply
        /// that a share happened.
        /// </summary>
        [SQLite4Unity3d.Column("facebook_button_shown")]
        public bool FacebookButtonShown
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("facebook_shared")]
        public bool FacebookShared
        {
            get;
            set;
        }
    }
}

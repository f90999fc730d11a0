/*
 * Maps a user_tutorial row: a tutorial's name, the name of the tutorial it requires, an ActionType
 * string, and whether it was recorded.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [SQLite4Unity3d.Table("user_tutorial")]
    public class UserTutorial : IDataAccessObject
    {
        [SQLite4Unity3d.Column("user_tutorial_id")]
        [SQLite4Unity3d.PrimaryKey]
        [SQLite4Unity3d.AutoIncrement]
        public int UserTutorialId
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("tutorial_name")]
        public string TutorialName
        {
            get;
            set;
        }

        /// <summary>
        /// RequireTutorialName is plain text, not a foreign key. It matches another row only when
        /// the two strings are exactly equal.
        /// </summary>
        [SQLite4Unity3d.Column("require_tutorial_name")]
        public string RequireTutorialName
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("action_type")]
        public string ActionType
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("recorded")]
        public bool Recorded
        {
            get;
            set;
        }
    }
}

/*
 * Maps a user_tool row with the unlock state, level and new flag of one tool. ToolId is a
 * caller-supplied primary key, so each tool has at most one row.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [SQLite4Unity3d.Table("user_tool")]
    public class UserTool : IDataAccessObject
    {
        [SQLite4Unity3d.Column("tool_id")]
        [SQLite4Unity3d.PrimaryKey]
        public int ToolId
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

        [SQLite4Unity3d.Column("level")]
        public int Level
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
    }
}

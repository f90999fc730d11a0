/*
 * Maps a user_tool_spot row that pairs a ToolType string with the ToolId placed there. The
 * generated key and the lack of any unique column allow several rows for the same type.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [SQLite4Unity3d.Table("user_tool_spot")]
    public class UserToolSpot : IDataAccessObject
    {
        [SQLite4Unity3d.Column("user_tool_spot_id")]
        [SQLite4Unity3d.AutoIncrement]
        [SQLite4Unity3d.PrimaryKey]
        public int UserToolSpotId
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("tool_type")]
        public string ToolType
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("tool_id")]
        public int ToolId
        {
            get;
            set;
        }
    }
}

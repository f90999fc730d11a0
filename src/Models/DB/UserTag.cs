/*
 * Maps a user_tag row holding a MatchCount for one tag. TagId is caller-supplied and unique per
 * row.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [SQLite4Unity3d.Table("user_tag")]
    public class UserTag : IDataAccessObject
    {
        [SQLite4Unity3d.Column("tag_id")]
        [SQLite4Unity3d.PrimaryKey]
        public int TagId
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("match_count")]
        public int MatchCount
        {
            get;
            set;
        }
    }
}

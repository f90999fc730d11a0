/*
 * Maps a user_first_open row that pairs a StatsType string with an Opened flag. The key is
 * generated and nothing declares StatsType unique, so two rows can share a type.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [SQLite4Unity3d.Table("user_first_open")]
    public class UserFirstOpen : IDataAccessObject
    {
        [SQLite4Unity3d.Column("user_first_open_id")]
        [SQLite4Unity3d.PrimaryKey]
        [SQLite4Unity3d.AutoIncrement]
        public int UserFirstOpenId
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("stats_type")]
        public string StatsType
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("opened")]
        public bool Opened
        {
            get;
            set;
        }
    }
}

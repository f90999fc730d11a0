/*
 * Maps a user_player_skill row with one skill's level and new flag. PlayerSkillId is supplied by
 * the caller rather than generated, so each skill has at most one row.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [SQLite4Unity3d.Table("user_player_skill")]
    public class UserPlayerSkill : IDataAccessObject
    {
        [SQLite4Unity3d.Column("player_skill_id")]
        [SQLite4Unity3d.PrimaryKey]
        public int PlayerSkillId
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

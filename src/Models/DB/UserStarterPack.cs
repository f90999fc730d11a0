/*
 * Maps a user_starter_pack row: which StarterPackConfigId it refers to, an ActionType string with
 * its remaining time, and flags for purchase and for the automatic popup.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [SQLite4Unity3d.Table("user_starter_pack")]
    public class UserStarterPack : IDataAccessObject
    {
        [SQLite4Unity3d.Column("user_starter_pack_id")]
        [SQLite4Unity3d.AutoIncrement]
        [SQLite4Unity3d.PrimaryKey]
        public int UserStarterPackId
        {
            get;
            set;
        }

        /// <summary>
        /// The row id is generated, and nothing makes StarterPackConfigId unique. The same pack
        /// config can appear in several rows.
        /// </summary>
        [SQLite4Unity3d.Column("starter_pack_config_id")]
        public int StarterPackConfigId
        {
            get;
            set;
        }

        /// <summary>
        /// ActionType is free text. It is compared only as the exact string that was written.
        /// </summary>
        [SQLite4Unity3d.Column("action_type")]
        public string ActionType
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("action_remain_time")]
        public int ActionRemainTime
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("purchased")]
        public bool Purchased
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("auto_popup_shown")]
        public bool AutoPopupShown
        {
            get;
            set;
        }
    }
}

/*
 * Maps a user_trigger_event row counting how often one trigger event fired. TriggerEventId is
 * caller-supplied, giving one row per event.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [SQLite4Unity3d.Table("user_trigger_event")]
    public class UserTriggerEvent : IDataAccessObject
    {
        [SQLite4Unity3d.Column("trigger_event_id")]
        [SQLite4Unity3d.PrimaryKey]
        public int TriggerEventId
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("trigger_count")]
        public int TriggerCount
        {
            get;
            set;
        }
    }
}

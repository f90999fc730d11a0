/*
 * Maps trigger_event_scene, which gives a map type and a scene item name for a trigger event and
 * scene type. Both lookup columns are indexed, the same keys the character table uses.
 */
using Melsatra.Data;
using SQLite4Unity3d;
using UnityEngine;

namespace QUARENEX.Models.DB
{
    [Table("trigger_event_scene")]
    public class TriggerEventScene:IDataAccessObject
    {
        #region Properties
        [Column("trigger_event_scene_id"), PrimaryKey, AutoIncrement]
        public int TriggerEventSceneId { get; set; }

        [Column("trigger_event_id"), Indexed]
        public int TriggerEventId { get; set; }

        [Column("scene_type"), Indexed]
        public string SceneType { get; set; }

        [Column("map_type")]
        public string MapType { get; set; }

        [Column("scene_item")]
        public string SceneItem { get; set; }

		#endregion
	}
}

/*
 * Maps trigger_event_character: rows that place characters into a trigger event's scene. Each row
 * has a character type, npc id, animation, spot, facing and a move-in flag.
 */
using Melsatra.Data;
using SQLite4Unity3d;
using UnityEngine;

namespace QUARENEX.Models.DB
{
    [Table("trigger_event_character")]
    public class TriggerEventCharacter:IDataAccessObject
    {
        #region Properties
        [Column("trigger_event_character_id"), AutoIncrement, PrimaryKey]
        public int TriggerEventCharacterId { get; set; }

        [Column("trigger_event_id"), Indexed]
        public int TriggerEventId { get; set; }

        [Column("scene_type"), Indexed]
        public string SceneType { get; set; }

        /// <summary>
        /// The property binds to the table through the Column string, so that string must stay
        /// exactly as written even though the property name differs.
        /// </summary>
        [Column("chracter_type")]
        public string CharacterType { get; set; }
        
        [Column("npc_id")]
        public int NpcId { get; set; }

        [Column("animation_name")]
        public string AnimationName { get; set; }

        [Column("spot")]
        public string Spot { get; set; }

        [Column("facing")]
        public string Facing { get; set; }

        [Column("move_in")]
        public bool MoveIn { get; set; }

		#endregion
	}
}

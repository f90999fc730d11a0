/*
 * Reads every DB.TriggerEventScene row into a business TriggerEventScene.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    /// <summary>
    /// Stateless reader for trigger event scene rows; it has no Save.
    /// </summary>
    public static class TriggerEventSceneDao
    {
        /// <summary>
        /// TriggerEventId stays a plain id; SceneType, MapType and SceneItem are copied unchanged.
        /// </summary>
        private static TriggerEventScene Map(DB.TriggerEventScene record)
        {
            // Every row maps to its own new TriggerEventScene.
            return new TriggerEventScene()
            {
                TriggerEventSceneId = record.TriggerEventSceneId,
                TriggerEventId = record.TriggerEventId,
                SceneType = record.SceneType,
                MapType = record.MapType,
                SceneItem = record.SceneItem
            };
        }

        /// <summary>
        /// Each call reads the whole table again; an empty table gives an empty list.
        /// </summary>
        public static IEnumerable<TriggerEventScene> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.TriggerEventScene>().ToList().Select(Map).ToList();
        }
    }
}

/*
 * A scene of a trigger event from the config, with the map it plays on.
 */

namespace QUARENEX.Business
{
    public class TriggerEventScene
    {
        public int TriggerEventSceneId { get; set; }
        public int TriggerEventId { get; set; }
        public string SceneType { get; set; }
        public string MapType { get; set; }
        public string SceneItem { get; set; }
    }
}

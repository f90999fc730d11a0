/*
 * Stands in for UnityEngine.EventSystems: UIBehaviour (the base of the UI components), EventSystem
 * (the current one is the first active enabled one in the scene; nothing takes focus here, so
 * selecting an object does nothing) and BaseEventData.
 */
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }

    public class BaseEventData
    {
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current
        {
            get
            {
                return EngineLoop.Live.Select(go => go.GetComponent<EventSystem>())
                    .FirstOrDefault(e => e != null && e.isActiveAndEnabled);
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
        }
    }
}

/*
 * Stands in for UnityEngine.EventSystems: UIBehaviour (the base of the UI components), EventSystem
 * (the current one is the first active enabled one in the scene; it remembers the selected object)
 * and BaseEventData.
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

        private GameObject _selected;

        public void SetSelectedGameObject(GameObject selected)
        {
            _selected = selected;
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            _selected = selected;
        }
    }
}

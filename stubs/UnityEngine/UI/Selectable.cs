/*
 * Stands in for Unity UI's controls: Selectable (interactable), Button, InputField (text typed by
 * the host), ScrollRect.
 */
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
    }

    public class InputField : Selectable
    {
        private string _text = "";

        public string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }

        public TouchScreenKeyboardType keyboardType { get; set; }
    }

    public class ScrollRect : UIBehaviour
    {
    }
}

/*
 * Base for every panel. Show activates the panel's object at once and pushes the panel onto the
 * view manager's display list, whose last entry the back key treats as the panel on top; Close
 * takes one entry of it off that list and deactivates the object. IsShowing reads the object's own
 * active flag, so a panel activated without Show also counts as showing. The close button plays
 * the close sound and closes.
 */
namespace QUARENEX.Views
{
    public abstract class BasePanelView : BaseUIView
    {
        /// <summary>
        /// No caller pins what the flag means; this build plays no opening animation, so it
        /// changes nothing.
        /// </summary>
        public void Show(bool flag = false)
        {
            gameObject.SetActive(true);
            ViewManager.AddToDisplayPanelList(this);
        }

        public virtual void Close()
        {
            ViewManager.RemoveFromDisplayPanelList(this);
            gameObject.SetActive(false);
        }

        public bool IsShowing()
        {
            return gameObject.activeSelf;
        }

        public virtual void OnCloseButtonClick()
        {
            SoundManager.PlayButtonClose();
            Close();
        }
    }
}

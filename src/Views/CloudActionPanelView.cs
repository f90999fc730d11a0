/*
 * Asks whether to save the progress to the cloud. Init(isForced) hides the close button when the
 * player must answer; the settings button passes false, so it can be closed there, and back
 * closes only while the close button shows. Saving runs UserService.DoFacebookSave and closes.
 */
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class CloudActionPanelView : BasePanelView
    {
        public Button CloseButton;

        public void Init(bool isForced)
        {
            CloseButton.gameObject.SetActive(!isForced);
            RefreshLanguage();
        }

        public void OnSaveButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.DoFacebookSave();
            Close();
        }
    }
}

/*
 * Asks the player to confirm quitting: No closes the panel, and Yes calls Application.Quit.
 */
using QUARENEX.Business;
using UnityEngine;

namespace QUARENEX.Views
{
  public class QuitGamePanelView : BasePanelView
  {
    public void Init()
    {
      RefreshLanguage();
    }

    public void OnNoButtonClick()
    {
      SoundManager.PlayButtonGeneral();
      Close();
    }

    public void OnYesButtonClick()
    {
      SoundManager.PlayButtonGeneral();
      Application.Quit();
    }
  }
}

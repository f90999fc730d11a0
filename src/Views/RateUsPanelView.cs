/*
 * Shows a rating prompt that splits on the rating chosen. A 5-star choice opens the app link and
 * closes the panel. Lower ratings switch to a mail container offering a support mail. Each step is
 * tracked through UserService.TrackStats.
 */
using QUARENEX.Business;
using UnityEngine;

namespace QUARENEX.Views
{
  public class RateUsPanelView : BasePanelView
  {
    public GameObject RateUsContainer;
    public GameObject MailContainer;

    public void Init()
    {
      UserService.TrackStats("rateus_open", string.Empty, string.Empty, string.Empty);
      // Init always resets the panel to the rating view, even if the mail view was showing last
      // time.
      RateUsContainer.SetActive(true);
      MailContainer.SetActive(false);
      RefreshLanguage();
    }

    public void OnLowRatingButtonClick()
    {
      SoundManager.PlayButtonGeneral();
      // Ratings 1 to 4 share one button and are tracked together as the bucket "1-4".
      UserService.TrackStats("rateus_rating", "1-4", string.Empty, string.Empty);
      RateUsContainer.SetActive(false);
      MailContainer.SetActive(true);
    }

    /// <summary>
    /// Only the top rating leads to the app link; the panel then closes at once.
    /// </summary>
    public void OnHighRatingButtonClick()
    {
      SoundManager.PlayButtonGeneral();
      UserService.TrackStats("rateus_rating", "5", string.Empty, string.Empty);
      ViewManager.OpenAppLink();
      Close();
    }

    public void OnConfirmButtonClick()
    {
      SoundManager.PlayButtonGeneral();
      Close();
    }

    public void OnMailButtonClick()
    {
      SoundManager.PlayButtonGeneral();
      ViewManager.SendSupportMail();
    }
  }
}

/*
 * Shows the chef profile: title, diner level, name, an animated avatar with an optional pet,
 * collection progress and lifetime stats. It also opens a popup for renaming the chef. User data
 * and the four customization spots are cached on the first Init, and later Init calls re-read
 * values through those references. The rename popup animates in, focuses the input field and
 * writes the trimmed name back through UserService. A text-changed handler keeps the confirm
 * button disabled while the name is blank.
 */
using DG.Tweening;
using QUARENEX.Business;
using Melsatra;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace QUARENEX.Views
{
  public class ProfilePanelView : BasePanelView
  {
    public Text ChefTitleText;
    public Text DinerLevelText;
    public Text PlayerNameText;
    public PlayerAnimator PlayerAnimator;
    public PetAnimator PetAnimator;

    public Image CustomizationCollectionBg;
    public Text CustomizationCollectionText;
    public GameObject CustomizationCollectionDone;
    public Image RecipeCollectionBg;
    public Text RecipeCollectionText;
    public GameObject RecipeCollectionDone;

    public Text WinFoodQuizCountText;
    public Text UseMagicPowderCountText;
    public Text ShinyRecipeGachaCountText;
    public Text RecipeGachaCountText;

    public GameObject EditContainer;
    public GameObject EditContent;
    public InputField EditPlayerNameText;
    public Button ConfirmButton;
    public Image ConfirmButtonBackground;
    public Text ConfirmButtonText;

    /// <summary>
    /// Ensures the references, the skeleton load and the keyboard type are set up only once.
    /// </summary>
    bool _inited = false;

    /// <summary>
    /// These references are taken on the first Init and not fetched again later; every refresh
    /// reads through them.
    /// </summary>
    private UserData _userData { get; set; }
    private UserStats _userStats { get; set; }
    private UserCustomizationSpot _playerHead { get; set; }
    private UserCustomizationSpot _playerBody { get; set; }
    private UserCustomizationSpot _playerHat { get; set; }
    private UserCustomizationSpot _kitchenPet { get; set; }

    public void Init()
    {
      if (!_inited)
      {
        _inited = true;
        _userData = UserService.UserData;
        _userStats = UserService.UserStats;
        _playerHead = UserService.GetUserCustomizationSpot("PlayerHead");
        _playerBody = UserService.GetUserCustomizationSpot("PlayerBody");
        _playerHat = UserService.GetUserCustomizationSpot("PlayerHat");
        _kitchenPet = UserService.GetUserCustomizationSpot("KitchenPet");
        // The skeleton is loaded once. Later Init calls only swap the skin pieces in
        // UpdatePlayerSkin.
        PlayerAnimator.Init("Animations/SkeletonData/Player/player_SkeletonData");
        PlayerAnimator.PlayAnimation("IdleUI", true);
        EditPlayerNameText.keyboardType = TouchScreenKeyboardType.NamePhonePad;
      }

      // The chef title text is chosen by the current diner level.
      ChefTitleText.text = UserService.GetOtherText("ChefTitle", _userData.DinerLevel);
      DinerLevelText.text = _userData.DinerLevel.ToString();
      PlayerNameText.text = _userData.Name;

      PlayerAnimator.UpdatePlayerSkin(_playerHead.CustomizationId, _playerBody.CustomizationId, _playerHat.CustomizationId);
      RectTransform playerAnimatorRect = PlayerAnimator.GetComponent<RectTransform>();
      // The pet appears only when one is equipped and its UnlockDinerLevel has been reached. The
      // player is moved from x 164 to x 190 to make room for it.
      if (_kitchenPet.Customization != null && _kitchenPet.Customization.UnlockDinerLevel <= _userData.DinerLevel)
      {
        PetAnimator.gameObject.SetActive(true);
        PetAnimator.Init(_kitchenPet.CustomizationId, "Idle", true);
        playerAnimatorRect.anchoredPosition = new Vector2(190, -159);
      }
      else
      {
        PetAnimator.gameObject.SetActive(false);
        playerAnimatorRect.anchoredPosition = new Vector2(164, -159);
      }

      // Progress is shown as unlocked count over total, for example "12/40". An empty dictionary
      // gives 0 == 0 and is shown as complete.
      int customizationUnlockedCount = UserService.UserCustomizationDict.Values.Count(x => x.IsUnlocked);
      int customizationCount = UserService.UserCustomizationDict.Values.Count;
      CustomizationCollectionText.text = customizationUnlockedCount.ToString() + "/" + customizationCount.ToString();
      if (customizationUnlockedCount == customizationCount)
      {
        CustomizationCollectionBg.color = new Color32(173, 255, 120, 255);
        CustomizationCollectionDone.SetActive(true);
      }
      else
      {
        CustomizationCollectionBg.color = new Color32(229, 222, 194, 255);
        CustomizationCollectionDone.SetActive(false);
      }

      // A recipe counts toward this collection only at rating 5, not merely when it is unlocked.
      int recipeMaxRatedCount = UserService.UserRecipeDict.Values.Count(x => x.Rating == 5);
      int recipeCount = UserService.UserRecipeDict.Values.Count;
      RecipeCollectionText.text = recipeMaxRatedCount.ToString() + "/" + recipeCount.ToString();
      if (recipeMaxRatedCount == recipeCount)
      {
        RecipeCollectionBg.color = new Color32(173, 255, 120, 255);
        RecipeCollectionDone.SetActive(true);
      }
      else
      {
        RecipeCollectionBg.color = new Color32(229, 222, 194, 255);
        RecipeCollectionDone.SetActive(false);
      }

      WinFoodQuizCountText.text = _userStats.WinFoodQuizCount.ToString();
      UseMagicPowderCountText.text = _userStats.UseMagicPowderCount.ToString();
      // The shiny and regular gacha labels show ShinyCookCount and CookCount.
      ShinyRecipeGachaCountText.text = _userStats.ShinyCookCount.ToString();
      RecipeGachaCountText.text = _userStats.CookCount.ToString();

      // The rename popup always starts closed when the profile is refreshed.
      EditContainer.SetActive(false);
      RefreshLanguage();
    }

    /// <summary>
    /// Prefills the current name, then runs the 0.95 → 0.98 → 1 pop. It waits a further 0.2s after
    /// the 0.1s settle before focusing the input field, all in realtime so a paused time scale
    /// doesn't stall it.
    /// </summary>
    IEnumerator ShowEditContainerAnimation()
    {
      float duration = 0.2f;
      EditContainer.SetActive(true);

      EditPlayerNameText.text = _userData.Name;

      EditContent.transform.localScale = Vector3.one * 0.95f;
      EditContent.transform.DOScale(Vector3.one * 0.98f, duration).SetEase(Ease.OutBack, 5f).SetUpdate(true);
      yield return new WaitForSecondsRealtime(duration);

      EditContent.transform.DOScale(Vector3.one, duration / 2).SetEase(Ease.OutQuad).SetUpdate(true);
      yield return new WaitForSecondsRealtime(duration);

      EventSystem.current.SetSelectedGameObject(EditPlayerNameText.gameObject);
      yield break;
    }

    public void OnOpenEditContainerClick()
    {
      StartCoroutine(ShowEditContainerAnimation());
    }

    public void OnConfirmButtonClick()
    {
      SoundManager.PlayButtonGeneral();
      // The name is trimmed before saving, and the current gender is passed back unchanged.
      UserService.UpdatePlayer(EditPlayerNameText.text.Trim(), _userData.Gender);
      // The label is re-read from the cached UserData after UpdatePlayer, rather than taken from
      // the input.
      PlayerNameText.text = _userData.Name;
      EditContainer.SetActive(false);
    }

    /// <summary>
    /// An empty or whitespace-only name greys the button, recolours every Shadow (Outline included)
    /// on its label and disables it. Any other text turns it green and enables it.
    /// </summary>
    public void OnEditPlayerNameTextChanged()
    {
      if (string.IsNullOrEmpty(EditPlayerNameText.text) || EditPlayerNameText.text.Trim().Length == 0)
      {
        ConfirmButtonBackground.sprite = ViewManager.UIAtlas.GetSprite("button_grey_2");
        foreach (var effect in ConfirmButtonText.GetComponents<Shadow>())
        {
          effect.effectColor = OutlineColor.GreyOutline;
        }
        ConfirmButton.enabled = false;
      }
      else
      {
        ConfirmButtonBackground.sprite = ViewManager.UIAtlas.GetSprite("button_green_2");
        foreach (var effect in ConfirmButtonText.GetComponents<Shadow>())
        {
          effect.effectColor = OutlineColor.GreenOutline;
        }
        ConfirmButton.enabled = true;
      }
    }
  }
}

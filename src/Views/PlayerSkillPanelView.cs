/*
 * Lists every player skill as an element card and drives a shared upgrade popup for whichever
 * skill is selected. Element views are created once, on the first Init. Later Init calls only
 * resubscribe them, re-sort the grid and reset the popup. Close clears each element's
 * subscriptions, so Close and Init must stay paired. The popup's current skill is held in
 * _currentPlayerSkill. The show, animate, upgrade and close handlers all read and reset that one
 * field.
 */
using DG.Tweening;
using QUARENEX.Business;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
  public class PlayerSkillPanelView : BasePanelView
  {
    public LayoutGroup ElementGrid;
    public GameObject ElementPrefab;
    public GameObject UpgradeContainer;
    public GameObject UpgradeContent;
    public Image PlayerSkillIcon;
    public Text PlayerSkillDescriptionText;
    public Text NextSkillLevelText;
    public Button UpgradeButton;
    public Image UpgradeButtonBackground;
    public Image UpgradeCurrencyIcon;
    public Text UpgradeCurrencyAmountText;

    /// <summary>
    /// Guards one-time creation of element views, so repeated Init calls never duplicate cards in
    /// ElementGrid.
    /// </summary>
    bool _inited = false;
    /// <summary>
    /// Holds the cards in PlayerSkill.Order order; the reordering in Init changes only sibling
    /// order in the hierarchy, never this list.
    /// </summary>
    List<PlayerSkillElementView> _elementList = new List<PlayerSkillElementView>();
    /// <summary>
    /// The skill shown in the upgrade popup, or null when the popup is hidden.
    /// </summary>
    UserPlayerSkill _currentPlayerSkill;

    public void Init()
    {
      if (!_inited)
      {
        _inited = true;
        // Cards are instantiated sorted by Order, so the later SetAsLastSibling passes start from
        // that order and keep it within each group.
        _elementList = UserService.UserPlayerSkillDict.Values.OrderBy(x => x.PlayerSkill.Order).Select(x => CreateElementView(x)).ToList();
      }
      else
      {
        foreach (var element in _elementList)
        {
          // Restores the subscriptions that Close removed through ClearDisposables.
          element.Resubscribe();
        }
      }

      // Moves skills whose current or next level costs Gem to the end of the grid, walking in
      // Order so their relative order is kept. For example, A(coin), B(gem), C(coin) becomes A, C,
      // B.
      foreach (var element in _elementList)
      {
        if (element.UserPlayerSkill.CurrentPlayerSkillLevel != null && element.UserPlayerSkill.CurrentPlayerSkillLevel.UpgradeCurrencyType == "Gem")
        {
          element.GetComponent<RectTransform>().SetAsLastSibling();
        }
        else if (element.UserPlayerSkill.NextPlayerSkillLevel != null && element.UserPlayerSkill.NextPlayerSkillLevel.UpgradeCurrencyType == "Gem")
        {
          element.GetComponent<RectTransform>().SetAsLastSibling();
        }
      }

      // Runs after the gem pass, so skills locked above the player's DinerLevel end up last,
      // behind even the gem skills. A maxed skill (NextPlayerSkillLevel null) is never moved here.
      foreach (var element in _elementList)
      {
        if (element.UserPlayerSkill.NextPlayerSkillLevel != null && element.UserPlayerSkill.PlayerSkill.UnlockDinerLevel > UserService.UserData.DinerLevel)
        {
          element.GetComponent<RectTransform>().SetAsLastSibling();
        }
      }

      // Uses the first VerticalLayoutGroup found under the panel and sets its anchored y to 0, so
      // the list reopens at its starting position.
      RectTransform rectTransform = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
      rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 0);

      UpdateUpgradeCurrency();
      // Passing null hides the popup and clears any skill left over from the last time the panel
      // was open.
      ShowUpgradeContainer(null);
      RefreshLanguage();
    }

    public PlayerSkillElementView CreateElementView(UserPlayerSkill userPlayerSkill)
    {
      GameObject go = Instantiate(ElementPrefab, ElementGrid.transform);
      PlayerSkillElementView playerSkillElementView = go.GetComponent<PlayerSkillElementView>();
      playerSkillElementView.Init(userPlayerSkill);
      return playerSkillElementView;
    }

    public void UpdateUpgradeCurrency()
    {
      foreach (var element in _elementList)
      {
        element.UpdateUpgradeCurrency();
      }
    }

    /// <summary>
    /// Null hides the popup. A skill with no next level also hides it, but stays stored in
    /// _currentPlayerSkill.
    /// </summary>
    public void ShowUpgradeContainer(UserPlayerSkill userPlayerSkill)
    {
      _currentPlayerSkill = userPlayerSkill;
      UpgradeContainer.SetActive(_currentPlayerSkill != null);
      if (_currentPlayerSkill != null)
      {
        if (_currentPlayerSkill.NextPlayerSkillLevel != null)
        {
          PlayerSkillIcon.sprite = ViewManager.UIAtlas.GetSprite(_currentPlayerSkill.PlayerSkill.Icon);
          PlayerSkillDescriptionText.text = ViewManager.GetPlayerSkillDescription(_currentPlayerSkill, true);
          NextSkillLevelText.text = string.Format(UserService.GetUIText("LevelText"), _currentPlayerSkill.NextPlayerSkillLevel.Level);
          // The currency sprite name is built from the type, so "Gem" looks up "icon_gem".
          UpgradeCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + _currentPlayerSkill.NextPlayerSkillLevel.UpgradeCurrencyType.ToLower());
          UpgradeCurrencyIcon.SetNativeSize();
          // Non-gem costs disable the button when they can't be afforded. Gem costs stay
          // clickable, and affordability is left to CheckCanSpendCurrency in OnUpgradeButtonClick.
          if (_currentPlayerSkill.NextPlayerSkillLevel.UpgradeCurrencyType != "Gem")
          {
            bool canBuy = UserService.CanSpendCurrency(_currentPlayerSkill.NextPlayerSkillLevel.UpgradeCurrencyType, _currentPlayerSkill.NextPlayerSkillLevel.UpgradeCurrencyAmount);
            UpgradeButton.enabled = canBuy;
            UpgradeButtonBackground.sprite = ViewManager.UIAtlas.GetSprite(canBuy ? "button_blue_2" : "button_grey_2");
          }
          else
          {
            UpgradeButton.enabled = true;
            UpgradeButtonBackground.sprite = ViewManager.UIAtlas.GetSprite("button_purple_2");
          }
          UpgradeCurrencyAmountText.text = Converters.ShortenNumberText(_currentPlayerSkill.NextPlayerSkillLevel.UpgradeCurrencyAmount);
          // Runs after the shortened amount is written, so UpdateBuyCurrencyText works on the text
          // already in place.
          ViewManager.UpdateBuyCurrencyText(UpgradeCurrencyAmountText, _currentPlayerSkill.NextPlayerSkillLevel.UpgradeCurrencyType);
        }
        else
        {
          UpgradeContainer.SetActive(false);
        }
      }
    }

    /// <summary>
    /// Stores the skill before starting the coroutine, which reads it from the field rather than
    /// from a parameter.
    /// </summary>
    public void PlayShowUpgradeContainerAnimation(UserPlayerSkill userPlayerSkill)
    {
      _currentPlayerSkill = userPlayerSkill;
      StartCoroutine(ShowUpgradeContainerAnimation());
    }

    /// <summary>
    /// Pops the popup from 0.95 to 0.98 scale with a strong OutBack overshoot over 0.2s, then
    /// settles it to 1 over 0.1s. Realtime waits and SetUpdate(true) keep it running while time
    /// scale is 0.
    /// </summary>
    IEnumerator ShowUpgradeContainerAnimation()
    {
      float duration = 0.2f;
      ShowUpgradeContainer(_currentPlayerSkill);

      UpgradeContent.transform.localScale = Vector3.one * 0.95f;
      UpgradeContent.transform.DOScale(Vector3.one * 0.98f, duration).SetEase(Ease.OutBack, 5f).SetUpdate(true);
      yield return new WaitForSecondsRealtime(duration);

      UpgradeContent.transform.DOScale(Vector3.one, duration / 2).SetEase(Ease.OutQuad).SetUpdate(true);
      yield break;
    }

    /// <summary>
    /// Assumes the popup is open with a skill that has a next level; the callback runs only if
    /// CheckCanSpendCurrency lets the spend go ahead.
    /// </summary>
    public void OnUpgradeButtonClick()
    {
      SoundManager.PlayButtonGeneral();
      ViewManager.CheckCanSpendCurrency(_currentPlayerSkill.NextPlayerSkillLevel.UpgradeCurrencyType, _currentPlayerSkill.NextPlayerSkillLevel.UpgradeCurrencyAmount, () =>
        {
          // The level number is read before UpgradePlayerSkill runs.
          UserService.TrackStats("buy_playerskill_{0}_{1}", UserService.UserData.DinerLevel.ToString(), _currentPlayerSkill.PlayerSkillId.ToString(), _currentPlayerSkill.NextPlayerSkillLevel.Level.ToString());
          UserService.UpgradePlayerSkill(_currentPlayerSkill);
          // Every card's cost display is refreshed, since the spend can change what the other
          // skills can afford.
          UpdateUpgradeCurrency();
          ShowUpgradeContainer(null);
        });
    }

    public void OnCloseUpgradeContainerButtonClick()
    {
      SoundManager.PlayButtonClose();
      ShowUpgradeContainer(null);
    }

    /// <summary>
    /// Each element's subscriptions are disposed here; Init's Resubscribe pass restores them when
    /// the panel is opened again.
    /// </summary>
    public override void Close()
    {
      foreach (var element in _elementList)
      {
        element.ClearDisposables();
      }
      base.Close();
    }

    public override void OnCloseButtonClick()
    {
      base.OnCloseButtonClick();
      // Closing this panel also switches the HUD menu back to "Kitchen".
      ViewManager.HUDView.ToggleMenu("Kitchen", true);
    }

    public override void RefreshLanguage()
    {
      foreach (var element in _elementList)
      {
        element.RefreshLanguage();
      }
      base.RefreshLanguage();
    }

  }
}

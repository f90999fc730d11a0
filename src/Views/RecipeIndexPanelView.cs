/*
 * Builds the recipe index: one tile per tool spot, ordered by the level that unlocks each spot's
 * tool, plus a total of unlocked over visible recipes. The tiles are created only on the first
 * Init; later calls refresh them through UpdateRating. A cook spot passed to Init is kept so the
 * back button can reopen the gacha recipe panel for that spot. Without a spot only the close
 * button shows, and BackInit reuses the stored spot when the recipe book returns here.
 */
using QUARENEX.Business;
using Melsatra;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views {
  public class RecipeIndexPanelView : BasePanelView {
    private UserData _userData;
    /// <summary>
    /// Spot to return to; null means there is no spot to go back to, so only the close button is
    /// offered.
    /// </summary>
    private UserCookSpot _returnCookSpot;

    public Text RecipeProgressText;
    public LayoutGroup ElementGrid;
    public GameObject ElementPrefab;
    public Button BackButton;
    public Button CloseButton;

    private bool _inited;

    private List<RecipeIndexElementView> _elementList = new List<RecipeIndexElementView>();

    public RecipeIndexPanelView() : base() { }

    public void BackInit() {
      Init(_returnCookSpot);
    }

    public void Init(UserCookSpot returnCookSpot = null) {
      // Tiles are built once, so repeated Init calls refresh the existing grid and never add
      // duplicates.
      if (!_inited) {
        _inited = true;
        _userData = UserService.UserData;
        // OrderBy is a stable sort, so spots whose tools share an unlock level keep their order
        // from the spot list.
        _elementList = UserService.UserToolSpotList.OrderBy(x => UserService.GetTool(x.ToolType).UnlockDinerLevel).Select(x => CreateElementView(x.ToolType)).ToList();
      }

      _returnCookSpot = returnCookSpot;

      UpdateRating();

      BackButton.gameObject.SetActive(_returnCookSpot != null);
      CloseButton.gameObject.SetActive(_returnCookSpot == null);

      RefreshLanguage();
    }

    public RecipeIndexElementView CreateElementView(string toolType) {
      var gameObject = Object.Instantiate(ElementPrefab, ElementGrid.transform);
      var recipeElementView = gameObject.GetComponent<RecipeIndexElementView>();
      recipeElementView.Init(toolType);
      return recipeElementView;
    }

    public void UpdateRating() {
      foreach (var recipeIndexElementView in _elementList) {
        recipeIndexElementView.Resubscribe();
      }

      // This summary covers every tool type and ignores whether a tool itself is locked. A recipe
      // counts as soon as its own unlock level is reached, even when its tile hides the progress
      // count.
      var unlockedCount = UserService.UserRecipeDict.Values.Where(x => x.IsUnlocked && x.Recipe.UnlockDinerLevel <= _userData.DinerLevel).Count();
      var totalCount = UserService.UserRecipeDict.Values.Where(x => x.Recipe.UnlockDinerLevel <= _userData.DinerLevel).Count();
      RecipeProgressText.text = unlockedCount.ToString() + "/" + totalCount.ToString();
    }

    /* Event Handling */
    public void OnBackButtonClick() {
      SoundManager.PlayButtonGeneral();

      // The panel switch runs inside the blackout callback, so toggling the menu, closing this
      // panel and opening the gacha panel for the stored spot all happen while the screen is
      // covered.
      ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() => {
        ViewManager.HUDView.ToggleMenu("Kitchen", true);
        Close();
        ViewManager.GachaRecipePanelView.Show(true);
        ViewManager.GachaRecipePanelView.Init(_returnCookSpot);
      });
    }

    public override void OnCloseButtonClick() {
      ViewManager.HUDView.ToggleMenu("Kitchen", true);
      base.OnCloseButtonClick();
    }

    public override void Close() {
      foreach (var recipeIndexElementView in _elementList) {
        recipeIndexElementView.ClearDisposables();
      }
      base.Close();
    }

    public override void RefreshLanguage() {
      foreach (var recipeIndexElementView in _elementList) {
        recipeIndexElementView.RefreshLanguage();
      }
      base.RefreshLanguage();
    }
  }
}

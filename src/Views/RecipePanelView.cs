/*
 * Shows the recipe book for one tool type as pages of recipe tiles, with previous and next buttons
 * and a slide-in animation on each page turn. Init filters the recipes the diner level makes
 * visible, computes the page count and opens page one. The tiles are created once and reused:
 * SelectPage gives each tile a recipe, or null for an empty slot. The Prev and Next recipe helpers
 * let other views step through the same filtered list, wrapping at both ends.
 */
using DG.Tweening;
using QUARENEX.Business;
using Melsatra;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views {
  public class RecipePanelView : BasePanelView {
    private string _toolType;
    private List<UserRecipe> _availableUserRecipeList;

    public RectTransform PanelBackground;
    public Text ToolTypeText;

    public CanvasGroup PageCanvasGroup;
    public RectTransform PageRect;
    public GridLayoutGroup ElementGrid;
    public GameObject ElementPrefab;
    public Button PrevButton;
    public Button NextButton;
    public Text PageText;

    /// <summary>
    /// Tiles per page; Init raises this to 12 on tall screens.
    /// </summary>
    private int _elementPerPage = 9;
    private int _currentPage;
    private int _totalPageCount;
    private bool _inited;

    private List<RecipeElementView> _elementList = new List<RecipeElementView>();

    public RecipePanelView() : base() { }

    public void Init(string toolType) {
      _toolType = toolType;
      // Screens narrower than 0.6 of their height get a taller panel that fits 12 tiles. Nothing
      // sets the value back to 9, so it stays 12 for later calls.
      if (Camera.main.aspect < 0.6f) {
        PanelBackground.SetHeight(820f);
        PageCanvasGroup.GetComponent<RectTransform>().SetHeight(820f);
        _elementPerPage = 12;
      }

      _availableUserRecipeList = UserService.UserRecipeDict.Values.Where(x => x.Recipe.ToolType == _toolType && x.Recipe.UnlockDinerLevel <= UserService.UserData.DinerLevel).ToList();

      // The tiles are created once, with the tiles-per-page count in effect at the first Init, and
      // every later call reuses them.
      if (!_inited) {
        _inited = true;
        for (int i = 0; i < _elementPerPage; i++) {
          _elementList.Add(CreateElementView(null));
        }
      }

      ToolTypeText.text = UserService.GetUIText(_toolType + "Text");
      // Ceiling division: 20 recipes at 9 per page give 2 + 1 = 3 pages, and 0 recipes give 0
      // pages.
      _totalPageCount = _availableUserRecipeList.Count / _elementPerPage + (_availableUserRecipeList.Count % _elementPerPage > 0 ? 1 : 0);

      SelectPage(1);
      RefreshLanguage();
    }

    public RecipeElementView CreateElementView(UserRecipe userRecipe) {
      var gameObject = Object.Instantiate(ElementPrefab, ElementGrid.transform);
      var recipeElementView = gameObject.GetComponent<RecipeElementView>();
      recipeElementView.Init(userRecipe);
      return recipeElementView;
    }

    public void SelectPage(int page) {
      _currentPage = page;
      for (int i = 0; i < _elementPerPage; i++) {
        // Slot i on page p shows list index i + (p - 1) * perPage. For example, slot 2 on page 3
        // at 9 per page shows index 20. Slots past the end of the list get null.
        if (_availableUserRecipeList.Count > i + (_currentPage - 1) * _elementPerPage) {
          _elementList[i].Init(_availableUserRecipeList[i + (_currentPage - 1) * _elementPerPage]);
        } else {
          _elementList[i].Init(null);
        }
      }

      // With 0 pages both buttons hide, because page 1 is neither above 1 nor below 0.
      PrevButton.gameObject.SetActive(_currentPage > 1);
      NextButton.gameObject.SetActive(_currentPage < _totalPageCount);

      PageText.text = string.Format(UserService.GetUIText("PageText"), _currentPage, _totalPageCount);
    }

    /// <summary>
    /// IndexOf returns -1 for a recipe not in the list, which gives no previous recipe here.
    /// </summary>
    public bool HasPrevRecipe(UserRecipe userRecipe) {
      return _availableUserRecipeList.IndexOf(userRecipe) > 0;
    }

    public bool HasNextRecipe(UserRecipe userRecipe) {
      return _availableUserRecipeList.IndexOf(userRecipe) < _availableUserRecipeList.Count - 1;
    }

    /// <summary>
    /// At the first recipe, or one not in the list, this wraps to the last. Last throws on an empty
    /// list.
    /// </summary>
    public UserRecipe GetPrevRecipe(UserRecipe userRecipe) {
      var index = _availableUserRecipeList.IndexOf(userRecipe);
      if (index > 0) {
        return _availableUserRecipeList[index - 1];
      } else {
        return _availableUserRecipeList.Last();
      }
    }

    /// <summary>
    /// At the last recipe this wraps to the first. A recipe not in the list gives index -1, so the
    /// first entry is returned.
    /// </summary>
    public UserRecipe GetNextRecipe(UserRecipe userRecipe) {
      var index = _availableUserRecipeList.IndexOf(userRecipe);
      if (index < _availableUserRecipeList.Count - 1) {
        return _availableUserRecipeList[index + 1];
      } else {
        return _availableUserRecipeList.First();
      }
    }

    /* Event Handling */
    public void OnBackButtonClick() {
      SoundManager.PlayButtonGeneral();
      Close();
      ViewManager.RecipeIndexPanelView.Show(true);
      ViewManager.RecipeIndexPanelView.BackInit();
    }

    public void OnProgressButtonClick() {
      SoundManager.PlayButtonGeneral();
      ViewManager.RecipeProgressPanelView.Show(true);
      ViewManager.RecipeProgressPanelView.Init(_toolType);
    }

    public void OnPrevButtonClick() {
      SoundManager.Play("SFX_page_flip");
      SelectPage(_currentPage - 1);

      // The page is hidden and shifted 30 units right. After a 0.15 s delay it fades in almost at
      // once and slides back to x = 0 over 0.1 s.
      PageCanvasGroup.alpha = 0f;
      PageCanvasGroup.DOFade(1f, 0.01f).SetDelay(0.15f);
      PageRect.anchoredPosition = new Vector2(30f, 0f);
      PageRect.DOAnchorPosX(0f, 0.1f).SetDelay(0.15f);
    }

    public void OnNextButtonClick() {
      SoundManager.Play("SFX_page_flip");
      SelectPage(_currentPage + 1);

      // Mirrors the previous-page turn, but the page starts 30 units to the left.
      PageCanvasGroup.alpha = 0f;
      PageCanvasGroup.DOFade(1f, 0.01f).SetDelay(0.15f);
      PageRect.anchoredPosition = new Vector2(-30f, 0f);
      PageRect.DOAnchorPosX(0f, 0.1f).SetDelay(0.15f);
    }

    public override void Close() {
      foreach (var recipeElementView in _elementList) {
        recipeElementView.ClearDisposables();
      }
      base.Close();
    }

    public override void RefreshLanguage() {
      foreach (var recipeElementView in _elementList) {
        recipeElementView.RefreshLanguage();
      }
      base.RefreshLanguage();
    }
  }
}

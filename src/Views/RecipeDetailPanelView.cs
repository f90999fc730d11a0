/*
 * Shows one recipe's details: name, region flag, icon, ingredients, tool, star rating and progress
 * toward the next rating. Unlocked hints can be bought with gems. Init may be called again on the
 * same panel by the prev/next buttons, so it disposes the previous subscriptions before watching
 * the new recipe's ShowHint. In a chef challenge it also watches the hint countdown. Progress
 * shows either FV toward the next rating or, at the top rating, gem steps.
 */
using QUARENEX.Business;
using Melsatra;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
  public class RecipeDetailPanelView : BasePanelView
  {
    /// <summary>
    /// Set by every Init, and read by all the handlers.
    /// </summary>
    UserRecipe _userRecipe;
    /// <summary>
    /// Non-null only when the detail was opened with a chef challenge recipe. It switches the
    /// locked view to the timed hint variant.
    /// </summary>
    UserChefChallengeRecipe _userChefChallengeRecipe;

    public Image RecipeDish;
    public Image RecipeFlag;
    public Image RecipeIcon;
    public Text RegionText;
    public Text RecipeNameText;
    public List<Image> RatingStarList;

    public GameObject LockedContainer;
    public GameObject IngredientContainer;
    public GameObject RushShowHintContainer;
    public GameObject UnlockedContainer;
    public Image IngredientIcon1;
    public Image IngredientIcon2;
    public Image ToolIcon;
    public Text ShowHintRemainTimeText;
    public Text ShowHintGemAmountText;
    public Text RecipePriceText;
    public GameObject FVProgressContainer;
    public Text FVProgressText;
    public Image FVProgress;
    public GameObject GemProgressContainer;
    public Text GemProgressText;
    public Image GemProgress;

    public Button PrevButton;
    public Button NextButton;

    bool _inited = false;
    /// <summary>
    /// The gem price of a hint, read once from the general config and shown on the hint button.
    /// </summary>
    int _showHintGem;

    public void Init(UserRecipe userRecipe, bool showPrevNext = true, UserChefChallengeRecipe userChefChallengeRecipe = null)
    {
      // Must run first, because prev/next call Init again. Without it, ShowHint callbacks for
      // earlier recipes would stay subscribed.
      ClearDisposables();

      if (!_inited)
      {
        _inited = true;
        _showHintGem = (int)UserService.GetGeneralConfig("ShowHintGem");
        ShowHintGemAmountText.text = _showHintGem.ToString();
      }

      _userRecipe = userRecipe;
      _userChefChallengeRecipe = userChefChallengeRecipe;
      // First throws if the recipe has no tag with TagType "Region", so every recipe needs one.
      Tag tag = _userRecipe.TagList.First(x => x.TagType == "Region");
      RecipeNameText.text = UserService.GetRecipeText("Name", _userRecipe.RecipeId);
      RegionText.text = UserService.GetOtherText("TagName", tag.TagId);
      RecipeFlag.sprite = ViewManager.UIAtlas.GetSprite(tag.Icon);
      RecipeIcon.sprite = ViewManager.GetRecipeSprite(_userRecipe.Recipe.Icon);
      RecipeIcon.SetNativeSize();
      ViewManager.UpdateRecipeIconPosition(RecipeIcon, null);

      UnlockedContainer.SetActive(_userRecipe.IsUnlocked);
      // Ingredient and tool icons are looked up at level 1 for the recipe's types.
      Ingredient ingredient1 = UserService.GetIngredient(_userRecipe.Ingredient1.IngredientType, 1);
      Ingredient ingredient2 = UserService.GetIngredient(_userRecipe.Ingredient2.IngredientType, 1);
      IngredientIcon1.sprite = ViewManager.UIAtlas.GetSprite(ingredient1.Icon);
      IngredientIcon2.sprite = ViewManager.UIAtlas.GetSprite(ingredient2.Icon);
      Tool tool = UserService.GetTool(_userRecipe.Recipe.ToolType, 1);
      ToolIcon.sprite = ViewManager.UIAtlas.GetSprite(tool.Icon);

      // ShowHint is watched so that buying a hint swaps the containers without calling Init again.
      // The direct call sets the initial state.
      AddDisposable(PropertyWeakSubscription.Subscribe(_userRecipe, () => _userRecipe.ShowHint, OnShowHintChanged));
      OnShowHintChanged();

      if (_userChefChallengeRecipe != null)
      {
        AddDisposable(PropertyWeakSubscription.Subscribe(_userChefChallengeRecipe, () => _userChefChallengeRecipe.ShowHintRemainTime, OnShowHintRemainTimeChanged));
        OnShowHintRemainTimeChanged();
      }

      UpdateProgress();
      RefreshPrevNextButton(showPrevNext);
      RefreshLanguage();
    }

    /// <summary>
    /// Exactly one view shows for a locked recipe without a hint: LockedContainer normally,
    /// RushShowHintContainer in a challenge. Ingredients show once the recipe is unlocked or
    /// hinted.
    /// </summary>
    private void OnShowHintChanged()
    {
      IngredientContainer.SetActive(_userRecipe.ShowHint || _userRecipe.IsUnlocked);
      LockedContainer.SetActive(!_userRecipe.IsUnlocked && !_userRecipe.ShowHint && _userChefChallengeRecipe == null);
      RushShowHintContainer.SetActive(!_userRecipe.IsUnlocked && !_userRecipe.ShowHint && _userChefChallengeRecipe != null);
    }

    private void OnShowHintRemainTimeChanged()
    {
      ShowHintRemainTimeText.text = Converters.TimerText(_userChefChallengeRecipe.ShowHintRemainTime);
    }

    /// <summary>
    /// Hides any tag-info overlay first, so a tooltip from the previous recipe doesn't linger after
    /// prev/next.
    /// </summary>
    public void UpdateProgress()
    {
      ViewManager.GameOverlayView.HideOverlay();

      RecipePriceText.gameObject.SetActive(_userRecipe.IsUnlocked);
      // The serve price is written even when locked; only its visibility depends on IsUnlocked.
      RecipePriceText.text = Converters.ShortenNumberText(UserService.GetRecipeServeCoin(_userRecipe.RecipeId));
      ViewManager.UpdateStarList(_userRecipe.Rating, RatingStarList);

      // Locked recipes show no progress. Recipes with a next rating show FV progress. Recipes at
      // the top rating show gem-step progress.
      if (!_userRecipe.IsUnlocked)
      {
        FVProgressContainer.SetActive(false);
        GemProgressContainer.SetActive(false);
      }
      else if (_userRecipe.NextRecipeRating != null)
      {
        FVProgressContainer.SetActive(true);
        GemProgressContainer.SetActive(false);

        // Progress is relative to the current rating's threshold. With current RequireFV 100, next
        // 250 and FV 160, the text is "60/150" and the fill is 0.4.
        FVProgressText.text = (_userRecipe.FV - _userRecipe.CurrentRecipeRating.RequireFV).ToString() + "/" + (_userRecipe.NextRecipeRating.RequireFV - _userRecipe.CurrentRecipeRating.RequireFV).ToString();
        FVProgress.fillAmount = (float)(_userRecipe.FV - _userRecipe.CurrentRecipeRating.RequireFV) / (float)(_userRecipe.NextRecipeRating.RequireFV - _userRecipe.CurrentRecipeRating.RequireFV);
      }
      else
      {
        FVProgressContainer.SetActive(false);
        GemProgressContainer.SetActive(true);

        GemProgressText.text = _userRecipe.GemStep.ToString() + "/" + _userRecipe.Recipe.RequireGemStep.ToString();
        // For example, GemStep 2 of RequireGemStep 5 gives "2/5" and a fill of 0.4.
        GemProgress.fillAmount = (float)_userRecipe.GemStep / (float)_userRecipe.Recipe.RequireGemStep;
      }
    }

    public void OnIngredient1ButtonClick()
    {
      SoundManager.PlayButtonGeneral();
      // The tooltip text key is built from the ingredient type plus "Text", and it is anchored at
      // the icon's world position.
      ViewManager.GameOverlayView.ShowTagInfoOverlay(IngredientIcon1.transform.position, UserService.GetUIText(_userRecipe.Ingredient1.IngredientType + "Text"), UserService.GetUIText("IngredientText"));
    }

    public void OnIngredient2ButtonClick()
    {
      SoundManager.PlayButtonGeneral();
      ViewManager.GameOverlayView.ShowTagInfoOverlay(IngredientIcon2.transform.position, UserService.GetUIText(_userRecipe.Ingredient2.IngredientType + "Text"), UserService.GetUIText("IngredientText"));
    }

    public void OnToolButtonClick()
    {
      SoundManager.PlayButtonGeneral();
      ViewManager.GameOverlayView.ShowTagInfoOverlay(ToolIcon.transform.position, UserService.GetUIText(_userRecipe.Recipe.ToolType + "Text"), UserService.GetUIText("ToolText"));
    }

    public void OnShowHintButtonClick()
    {
      SoundManager.PlayButtonGeneral();
      // The gem spend and the hint unlock run only inside the callback. The visible change comes
      // through the ShowHint subscription set up in Init.
      ViewManager.CheckCanSpendCurrency("Gem", _showHintGem, () =>
      {
        UserService.SpendGem(_showHintGem);
        UserService.ShowHintUserRecipe(_userRecipe);
      });
    }

    #region Prev Next

    public void OnPrevButtonClick()
    {
      SoundManager.PlayButtonGeneral();
      // Re-inits with the defaults, so prev/next stay shown and any chef challenge recipe is
      // dropped.
      Init(ViewManager.RecipePanelView.GetPrevRecipe(_userRecipe));
    }

    public void OnNextButtonClick()
    {
      SoundManager.PlayButtonGeneral();
      Init(ViewManager.RecipePanelView.GetNextRecipe(_userRecipe));
    }

    /// <summary>
    /// Each button is shown only when RecipePanelView reports a neighbour in that direction.
    /// </summary>
    void RefreshPrevNextButton(bool showPrevNext)
    {
      if (showPrevNext)
      {
        PrevButton.gameObject.SetActive(ViewManager.RecipePanelView.HasPrevRecipe(_userRecipe));
        NextButton.gameObject.SetActive(ViewManager.RecipePanelView.HasNextRecipe(_userRecipe));
      }
      else
      {
        PrevButton.gameObject.SetActive(false);
        NextButton.gameObject.SetActive(false);
      }
    }
    #endregion
  }
}

/*
 * Renders one recipe slot in a recipe grid. A null recipe hides the slot. Locked recipes show only
 * a locked block with the icon. Unlocked recipes show a clickable card with shiny frame, effect
 * and stars. Tapping an unlocked card marks a new recipe as read, then opens RecipeDetailPanelView
 * for it.
 */
using QUARENEX.Business;
using Melsatra;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace QUARENEX.Views
{
  public class RecipeElementView : BaseElementView
  {
    public Button RecipeButton;
    public GameObject ShinyFrame;
    public Image RecipeDish;
    public Image RecipeIcon;
    public UIAnimator ShinyEffect;

    public GameObject NewIcon;
    public List<Image> RatingStarList;
    public GameObject LockedBlock;
    public Image LockedDish;
    public Image LockedRecipeIcon;

    public UserRecipe UserRecipe { get; set; }

    public void Init(UserRecipe userRecipe)
    {
      UserRecipe = userRecipe;
      // A null recipe deactivates the whole slot, and nothing else is updated.
      gameObject.SetActive(UserRecipe != null);

      if (UserRecipe != null)
      {
        // The button and the locked block are mutually exclusive, so locked slots can't be tapped.
        RecipeButton.gameObject.SetActive(UserRecipe.IsUnlocked);
        LockedBlock.SetActive(!UserRecipe.IsUnlocked);
        if (UserRecipe.IsUnlocked)
        {
          ShinyFrame.SetActive(UserRecipe.ShinyDiscovered);
          RecipeIcon.sprite = ViewManager.GetRecipeSprite(UserRecipe.Recipe.Icon);
          RecipeIcon.SetNativeSize();
          ShinyEffect.gameObject.SetActive(UserRecipe.ShinyDiscovered);
          ViewManager.UpdateRecipeIconPosition(RecipeIcon);
          ViewManager.UpdateStarList(UserRecipe.Rating, RatingStarList);

          // Only unlocked recipes subscribe to IsNew; locked slots take no subscription.
          Resubscribe();
        }
        else
        {
          LockedRecipeIcon.sprite = ViewManager.GetRecipeSprite(UserRecipe.Recipe.Icon);
          LockedRecipeIcon.SetNativeSize();
        }
      }
    }

    /// <summary>
    /// Subscribes to IsNew and applies the current state at once, so callers don't need a separate
    /// refresh.
    /// </summary>
    public void Resubscribe()
    {
      AddDisposable(PropertyWeakSubscription.Subscribe(UserRecipe, () => UserRecipe.IsNew, OnIsNewChanged));
      OnIsNewChanged();
    }

    #region TapCheck

    public void OnIsNewChanged()
    {
      NewIcon.SetActive(UserRecipe.IsNew);
    }

    public void OnRecipeButtonClick()
    {
      SoundManager.PlayButtonGeneral();
      // A recipe is marked read only when it is both new and unlocked, before the detail panel
      // opens.
      if (UserRecipe.IsNew && UserRecipe.IsUnlocked)
      {
        UserService.ReadUserRecipe(UserRecipe);
      }
      // The panel is made visible before Init fills it. Init gets only the recipe, so prev/next
      // buttons apply and there is no challenge context.
      ViewManager.RecipeDetailPanelView.Show(true);
      ViewManager.RecipeDetailPanelView.Init(UserRecipe);
    }
    #endregion
  }
}

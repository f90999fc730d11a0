/*
 * Shows one tile of the recipe index for a single tool type. The tile has the tool's icon and
 * name, and then one of two things: the diner level needed to unlock the tool, or how many of that
 * tool's visible recipes are unlocked. Init stores the tool type and must run before Resubscribe,
 * which reads it on every refresh from the index panel.
 */
using Melsatra;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views {
  public class RecipeIndexElementView : BaseElementView {
    private string _toolType;

    public Image ToolTypeIcon;
    public Text ToolTypeText;
    public Text RecipeProgressText;
    public GameObject LockedContainer;
    public Text UnlockDinerLevelText;

    public RecipeIndexElementView() : base() { }

    public void Init(string toolType) {
      _toolType = toolType;
      ToolTypeIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_tool_" + _toolType.ToLower());
      ToolTypeIcon.SetNativeSize();
      Resubscribe();
    }

    public void Resubscribe() {
      var tool = UserService.GetTool(_toolType);
      ToolTypeText.text = UserService.GetUIText(_toolType + "Text");

      // The tool counts as locked while its unlock level is above the diner level, and the recipe
      // count is hidden then.
      if (tool.UnlockDinerLevel > UserService.UserData.DinerLevel) {
        LockedContainer.SetActive(true);
        UnlockDinerLevelText.text = string.Format(UserService.GetUIText("LevelText2"), tool.UnlockDinerLevel);
        RecipeProgressText.gameObject.SetActive(false);
      } else {
        LockedContainer.SetActive(false);
        // Only recipes whose own unlock level the diner has reached are counted. For example, 3
        // unlocked out of 7 visible shows "3/7".
        var visibleUserRecipeList = UserService.UserRecipeDict.Values.Where(x => x.Recipe.ToolType == _toolType && x.Recipe.UnlockDinerLevel <= UserService.UserData.DinerLevel).ToList();
        RecipeProgressText.text = visibleUserRecipeList.Where(x => x.IsUnlocked).Count().ToString() + "/" + visibleUserRecipeList.Count.ToString();
        RecipeProgressText.gameObject.SetActive(true);
      }
    }

    /* Event Handling */
    public void OnSelectButtonClick() {
      // Closes the index first, then opens the recipe book, which Init fills with this tile's tool
      // type.
      SoundManager.PlayButtonGeneral();
      ViewManager.RecipeIndexPanelView.Close();
      ViewManager.RecipePanelView.Show(true);
      ViewManager.RecipePanelView.Init(_toolType);
    }
  }
}

/*
 * Summarizes collection progress for one tool type in three counters: recipes unlocked, shiny
 * recipes discovered, and total rating against the maximum. When a counter reaches its total, its
 * row gets the complete color and shows its complete icon. Only recipes whose unlock level the
 * diner has reached are counted, the same filter the recipe book and index tiles use.
 */
using Melsatra;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views {
  public class RecipeProgressPanelView : BasePanelView {
    public Image ToolTypeIcon;
    public Text ToolTypeText;

    public Image RecipeProgressBackground;
    public GameObject RecipeProgressCompleteIcon;
    public Text RecipeProgressText;

    public Image ShinyProgressBackground;
    public GameObject ShinyProgressCompleteIcon;
    public Text ShinyRecipeProgressText;

    public Image RatingProgressBackground;
    public GameObject RatingProgressCompleteIcon;
    public Text RatingProgressText;

    public RecipeProgressPanelView() : base() { }

    public void Init(string toolType) {
      ToolTypeIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_tool_" + toolType.ToLower());
      ToolTypeIcon.SetNativeSize();
      ToolTypeText.text = UserService.GetUIText(toolType + "Text");

      var visibleUserRecipeList = UserService.UserRecipeDict.Values.Where(x => x.Recipe.ToolType == toolType && x.Recipe.UnlockDinerLevel <= UserService.UserData.DinerLevel).ToList();
      var unlockedCount = visibleUserRecipeList.Where(x => x.IsUnlocked).Count();
      var shinyDiscoveredCount = visibleUserRecipeList.Where(x => x.ShinyDiscovered == true).Count();
      var totalCount = visibleUserRecipeList.Count;
      var currentRating = visibleUserRecipeList.Sum(x => x.Rating);
      // The maximum rating is five per visible recipe, so 8 visible recipes give "x/40".
      var totalRating = totalCount * 5;

      RecipeProgressText.text = unlockedCount.ToString() + "/" + totalCount.ToString();
      ShinyRecipeProgressText.text = shinyDiscoveredCount.ToString() + "/" + totalCount.ToString();
      RatingProgressText.text = currentRating.ToString() + "/" + totalRating.ToString();

      // With no visible recipes every count equals its total of zero, so all three rows show as
      // complete.
      if (unlockedCount == totalCount) {
        // All three rows share the same pair of colors: this one for complete and the other for
        // incomplete.
        RecipeProgressBackground.color = new Color32(0xAD, 0xFF, 0x78, 0xFF);
        RecipeProgressCompleteIcon.gameObject.SetActive(true);
      } else {
        RecipeProgressBackground.color = new Color32(0xE5, 0xDE, 0xC2, 0xFF);
        RecipeProgressCompleteIcon.gameObject.SetActive(false);
      }

      if (shinyDiscoveredCount == totalCount) {
        ShinyProgressBackground.color = new Color32(0xAD, 0xFF, 0x78, 0xFF);
        ShinyProgressCompleteIcon.gameObject.SetActive(true);
      } else {
        ShinyProgressBackground.color = new Color32(0xE5, 0xDE, 0xC2, 0xFF);
        ShinyProgressCompleteIcon.gameObject.SetActive(false);
      }

      if (currentRating == totalRating) {
        RatingProgressBackground.color = new Color32(0xAD, 0xFF, 0x78, 0xFF);
        RatingProgressCompleteIcon.gameObject.SetActive(true);
      } else {
        RatingProgressBackground.color = new Color32(0xE5, 0xDE, 0xC2, 0xFF);
        RatingProgressCompleteIcon.gameObject.SetActive(false);
      }

      RefreshLanguage();
    }
  }
}

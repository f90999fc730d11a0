/*
 * One row in the tool selection list, showing a tool's icon, name, description and new badge.
 * UpdateLayout decides for each spot whether the row is shown and whether it can be picked.
 * Picking a row assigns the tool, closes the list and returns to the gacha recipe panel for the
 * stored spot.
 */
using QUARENEX.Business;
using Melsatra;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;

namespace QUARENEX.Views {
  public class SelectToolElementView : BaseElementView {
    public Image ToolIcon;
    public Text ToolNameText;
    public Text ToolDescriptionText;
    public GameObject NewIcon;
    public Button SelectButton;
    public GameObject NotAvailableContainer;

    public UserTool UserTool { get; set; }
    public UserToolSpot UserToolSpot { get; set; }

    public SelectToolElementView() : base() { }

    public void Init(UserTool userTool) {
      UpdateScrollRect();
      UserTool = userTool;

      ToolIcon.sprite = ViewManager.UIAtlas.GetSprite(UserTool.Tool.Icon);
      ToolNameText.text = UserService.GetOtherText("ToolName", UserTool.ToolId);
      ToolDescriptionText.text = UserService.GetOtherText("ToolDescription", UserTool.ToolId);

      // The subscription keeps the new badge in step with IsNew; the panel clears it when it
      // closes.
      AddDisposable(UserTool.Subscribe(() => UserTool.IsNew, OnIsNewChanged));
      OnIsNewChanged();
    }

    public void UpdateLayout(UserToolSpot userToolSpot, int ingredientRarity) {
      // A null spot leaves the row exactly as it was.
      if (userToolSpot == null) { return; }
      UserToolSpot = userToolSpot;

      // The row shows only for unlocked tools whose type matches the spot's tool type.
      gameObject.SetActive(UserTool.IsUnlocked && UserTool.Tool.ToolType == userToolSpot.ToolType);

      // A tool already placed at any cook spot is marked as not available and loses its select
      // button.
      var notAvailable = UserService.UserCookSpotList.Any(x => x.ToolId == UserTool.ToolId);
      NotAvailableContainer.SetActive(notAvailable);
      SelectButton.gameObject.SetActive(!notAvailable);
    }

    public void OnIsNewChanged() {
      // The badge also requires the tool's unlock level to be reached.
      NewIcon.gameObject.SetActive(UserTool.IsNew && UserTool.Tool.UnlockDinerLevel <= UserService.UserData.DinerLevel);
    }

    /* Event Handling */
    public void OnSelectButtonClick() {
      SoundManager.PlayButtonGeneral();
      UserService.AssignUserTool(UserTool);
      ViewManager.SelectToolPanelView.Close();
      ViewManager.GachaRecipePanelView.SelectUserToolSpot(UserToolSpot);
    }
  }
}

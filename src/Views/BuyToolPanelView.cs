/*
 * Purchase panel for one tool: Init shows its icon, name and description. For coin, gem or cash
 * unlocks, it then shows either a diner-level lock or the price with a buy button coloured by
 * whether the player can pay. It starts the ToolConfirmBuyArrow tutorial when that tutorial has
 * neither started nor finished. A confirmed purchase unlocks the tool and closes the panel; if the
 * tutorial is running, it also finishes it, closes the upgrade menu and starts ToolFinishDialog.
 */
using QUARENEX.Business;
using QUARENEX.Configuration;
using Pixio;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class BuyToolPanelView : BasePanelView
    {
        public Image ToolIcon;
        public Text ToolNameText;
        public Text ToolDescriptionText;
        public Button BuyButton;
        public Image BuyButtonBackground;
        public Image BuyCurrencyIcon;
        public Text BuyCurrencyAmountText;
        public GameObject LockedContainer;
        public Text LockedText;
        public UserTool UserTool { get; set; }
        public void Init(UserTool userTool)
        {
            UserTool = userTool;
            ToolIcon.sprite = ViewManager.UIAtlas.GetSprite(UserTool.Tool.Icon);
            ToolNameText.text = UserService.GetOtherText("ToolName", UserTool.ToolId);
            ToolDescriptionText.text = UserService.GetOtherText("ToolDescription", UserTool.ToolId);
            // Other unlock types leave the button, lock and price as an earlier Init set them.
            switch (UserTool.Tool.UnlockType)
            {
                case "Coin":
                case "Gem":
                case "Cash":
                    // Equal levels count as reached, so a tool that needs level 3 can be bought at
                    // level 3.
                    if (UserTool.Tool.UnlockDinerLevel > UserService.UserData.DinerLevel)
                    {
                        BuyButton.gameObject.SetActive(false);
                        LockedContainer.SetActive(true);
                        LockedText.text = string.Format(UserService.GetUIText("ReachLevelText"), UserTool.Tool.UnlockDinerLevel);
                    }
                    else
                    {
                        BuyButton.gameObject.SetActive(true);
                        LockedContainer.SetActive(false);
                        BuyCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + UserTool.Tool.UnlockType.ToLower());
                        BuyCurrencyAmountText.text = Converters.ShortenNumberText(UserTool.Tool.UnlockRequireAmount);
                    }
                    // Gem prices keep the button enabled and purple even when the player is short,
                    // so CheckCanSpendCurrency decides at click time; coin and cash prices grey
                    // the button out.
                    if (UserTool.Tool.UnlockType != "Gem")
                    {
                        var canUnlock = UserService.CanSpendCurrency(UserTool.Tool.UnlockType, UserTool.Tool.UnlockRequireAmount);
                        BuyButton.enabled = canUnlock;
                        BuyButtonBackground.sprite = ViewManager.UIAtlas.GetSprite(canUnlock ? "button_blue_2" : "button_grey_2");
                    }
                    else
                    {
                        BuyButton.enabled = true;
                        BuyButtonBackground.sprite = ViewManager.UIAtlas.GetSprite("button_purple_2");
                    }
                    break;
            }
            // Called for every unlock type, after the price text is set.
            ViewManager.UpdateBuyCurrencyText(BuyCurrencyAmountText, UserTool.Tool.UnlockType);

            if (!UserService.IsTutorialStarted("ToolConfirmBuyArrow") && !UserService.IsTutorialFinished("ToolConfirmBuyArrow"))
            {
                UserService.CheckStartTutorial("ToolConfirmBuyArrow");
            }
            RefreshLanguage();
        }

        public void OnBuyButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.CheckCanSpendCurrency(UserTool.Tool.UnlockType, UserTool.Tool.UnlockRequireAmount, () =>
            {
                UserService.TrackStats("buy_tool_{0}", UserService.UserData.DinerLevel.ToString(), UserTool.ToolId.ToString(), string.Empty);
                UserService.UnlockUserTool(UserTool, false);
                Close();
                // Checked after Close, so the tutorial steps run with this panel already closed.
                if (UserService.IsTutorialStarted("ToolConfirmBuyArrow"))
                {
                    UserService.CheckFinishTutorial("ToolConfirmBuyArrow");
                    ViewManager.HUDView.OnCloseUpgradeMenuButtonClick();
                    UserService.CheckStartTutorial("ToolFinishDialog");
                }
            });
        }
    }
}

/*
 * Shows one tool in the kitchen tool list, with its icon, name, description, cook period, unlock
 * price and level lock. Init fills the fixed parts once, then calls Resubscribe with no spot,
 * which hides the row. The panel then calls Resubscribe with the selected spot, and only rows
 * whose tool type matches stay active and subscribe to the tool's IsUnlocked and IsNew changes.
 * Subscriptions are cleared at the start of every Resubscribe, so each call begins with none held.
 * A tap marks the tool read, refreshes the new markers and, for a locked tool, opens the buy
 * panel.
 */
using System;
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class ToolElementView : BaseElementView
    {
        public UserTool UserTool { get; set; }

        public Image ToolIcon;
        public Text ToolNameText;
        public Image NewIcon;
        public Text ToolDescriptionText;
        public Text CookPeriodText;

        public GameObject CurrencyContainer;
        public Image CurrencyIcon;
        public Text CurrencyText;

        public GameObject LockedContainer;
        public Image LockedToolIcon;
        public Text LockedToolNameText;
        public Text LockedText;

        public void Init(UserTool userTool)
        {
            UpdateScrollRect();

            UserTool = userTool;
            // Tools with no skill type get the description moved to (15, -48) and widened to 340;
            // tools with a skill type keep the prefab layout.
            if (string.IsNullOrEmpty(UserTool.Tool.ToolSkillType))
            {
                var descriptionRectTransform = ToolDescriptionText.GetComponent<RectTransform>();
                descriptionRectTransform.anchoredPosition = new Vector2(15f, -48f);
                descriptionRectTransform.SetWidth(340f);
            }
            
            // The locked overlay shows the same icon as the normal view.
            ToolIcon.sprite = LockedToolIcon.sprite =
                ViewManager.UIAtlas.GetSprite(UserTool.Tool.Icon);

            // A null spot takes the else branch below, so new rows stay hidden until the panel
            // resubscribes them with a spot.
            Resubscribe(null);
        }

        public void Resubscribe(UserToolSpot userToolSpot)
        {
            ClearDisposables();

            // Only rows of the selected tool type are shown and subscribed; the rest are
            // deactivated and hold no subscriptions.
            if (userToolSpot != null && UserTool.Tool.ToolType == userToolSpot.ToolType)
            {
                gameObject.SetActive(true);

                CookPeriodText.text = UserService.GetUserToolGachaTime(UserTool)
                    .UnitTimerText(true);

                ClearDisposables();
                // Each handler is called right after subscribing, so the view matches the current
                // state without waiting for a change.
                AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(UserTool,
                    () => UserTool.IsUnlocked, OnIsUnlockedChanged));
                OnIsUnlockedChanged();

                AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(UserTool,
                    () => UserTool.IsNew, OnIsNewChanged));
                OnIsNewChanged();

                // Currency unlock types show a price and lock only while the diner level is below
                // the unlock level and the tool is still locked. Any other type locks on level
                // alone. For example, with an unlock level of 5, diner level 3 locks the row and
                // level 5 does not.
                switch (UserTool.Tool.UnlockType)
                {
                    case "Coin":
                    case "Gem":
                    case "Cash":
                        CurrencyText.text = UserTool.Tool.UnlockRequireAmount.ShortenNumberText();
                        CurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(
                            "icon_" + UserTool.Tool.UnlockType.ToLower());

                        LockedContainer.gameObject.SetActive(UserService.UserData.DinerLevel <
                            UserTool.Tool.UnlockDinerLevel && !UserTool.IsUnlocked);
                        LockedText.text = string.Format(
                            UserService.GetUIText("ReachLevelText"),
                            UserTool.Tool.UnlockDinerLevel);
                        break;

                    default:
                        LockedContainer.gameObject.SetActive(UserService.UserData.DinerLevel <
                            UserTool.Tool.UnlockDinerLevel);
                        LockedText.text = string.Format(
                            UserService.GetUIText("ReachLevelText"), UserTool.Tool.UnlockDinerLevel);
                        break;
                }

                // Locked rows move to the end of their parent, so available tools come first. The
                // panel resubscribes rows in list order, so locked rows keep that order among
                // themselves.
                if (LockedContainer.gameObject.activeSelf)
                {
                    GetComponent<RectTransform>().SetAsLastSibling();
                }
            }
            else
            {
                gameObject.SetActive(false);
            }
            
            // Name and description are written for every row, shown or hidden, so a row already
            // holds current text when a later selection reveals it.
            LockedToolNameText.text = ToolNameText.text = UserService.GetOtherText(
                "ToolName", UserTool.ToolId);
            ToolDescriptionText.text = UserService.GetOtherText(
                "ToolDescription", UserTool.ToolId);
        }

        public void OnIsUnlockedChanged()
        {
            CurrencyContainer.gameObject.SetActive(!UserTool.IsUnlocked);
        }

        public void OnIsNewChanged()
        {
            // The marker needs both IsNew and a reached unlock level, so a tool still behind its
            // level lock never shows it.
            NewIcon.gameObject.SetActive(UserTool.IsNew && 
                UserTool.Tool.UnlockDinerLevel <= UserService.UserData.DinerLevel);
        }

        public void OnToolButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            // Reading the tool comes before the refreshes, so the tab marker and HUD notice see
            // the updated read state.
            UserService.ReadUserTool(UserTool);
            ViewManager.ToolPanelView.UpdateNewIcon(UserTool.Tool.ToolType);
            ViewManager.HUDView.RefreshNewUpgradeNotice();

            // Tapping an unlocked tool does nothing beyond marking it read.
            if (!UserTool.IsUnlocked)
            {
                if (UserService.IsTutorialStarted("ToolElementArrow"))
                {
                    UserService.CheckFinishTutorial("ToolElementArrow");
                }
                ViewManager.BuyToolPanelView.Show(true);
                ViewManager.BuyToolPanelView.Init(UserTool);
            }
        }
    }
}

/*
 * Fills one row of the mailbox list from either a server mail or a refund record, and sends its
 * collect button back to the mailbox panel. The panel reuses rows from a pool, so each Init clears
 * the other source property. The click handler then picks the collect path by which property is
 * non-null.
 */
using UnityEngine;
using UnityEngine.UI;
using Melsatra.MailService;
using System;
using QUARENEX.Business;

namespace QUARENEX.Views
{
    public class ServerMailElementView : BaseElementView
    {
        public MailInfo MailInfo { get; set; }

        public UserRefund UserRefund { get; set; }

        public Text MailMessageText;
        public Text MailTitleText;
        public Image MailCurrencyIcon;
        public Text MailCurrencyAmountText;

        /// <summary>
        /// Shows the title and message. Only the first entry of RewardList sets the currency icon
        /// and amount, and the reward type maps to an atlas sprite, for example "magic_powder" to
        /// "icon_magicpowder".
        /// </summary>
        public void Init(MailInfo mailInfo)
        {
            MailInfo = mailInfo;
            UserRefund = null;

            MailTitleText.text = MailInfo.Title;
            MailMessageText.text = MailInfo.Message;
            // A pooled row may have shown a reward; a mail without one shows no icon or amount.
            MailCurrencyIcon.gameObject.SetActive(MailInfo.RewardList.Count > 0);
            MailCurrencyAmountText.text = string.Empty;

            if (MailInfo.RewardList.Count > 0)
            {
                MailRewardInfo mailReward = MailInfo.RewardList[0];
                switch (mailReward.RewardType)
                {
                    case "coin":
                        MailCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + "coin");
                        break;

                    case "gem":
                        MailCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + "gem");
                        break;

                    case "cash":
                        MailCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + "cash");
                        break;

                    case "magic_powder":
                        MailCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + "magicpowder");
                        break;
                }

                MailCurrencyAmountText.text = mailReward.RewardValue.ToString();
            }

            UpdateScrollRect();
        }

        /// <summary>
        /// Builds a refund row from the refunded item's own unlock price, looking the item up by
        /// RefundReferenceId. Its UnlockType picks both the icon and the currency name in the
        /// message. For example, a tool with UnlockType "Gem" and UnlockRequireAmount 50 shows
        /// icon_gem, the amount 50 and the localized GemText.
        /// </summary>
        public void Init(UserRefund userRefund)
        {
            UserRefund = userRefund;
            // Clearing MailInfo is required because OnRewardButtonClick checks it first. Without
            // this, a recycled row that last held a mail would be collected as that mail.
            MailInfo = null;

            string currencyType = string.Empty;
            MailCurrencyIcon.gameObject.SetActive(true);
            MailTitleText.text = UserService.GetUIText("RefundTitleText");
            switch (UserRefund.RefundType)
            {
                case "Customization":
                    Customization customization = UserService.GetCustomization(userRefund.RefundReferenceId);
                    currencyType = customization.UnlockType;
                    MailCurrencyAmountText.text = customization.UnlockCurrencyAmount.ToString();
                    MailMessageText.text = string.Format(UserService.GetUIText("RefundDescriptionText"), UserService.GetOtherText("CustomizationName", customization.CustomizationId), UserService.GetUIText(customization.UnlockType + "Text"));
                    break;

                case "Tool":
                    Tool tool = UserService.GetTool(userRefund.RefundReferenceId);
                    currencyType = tool.UnlockType;
                    MailCurrencyAmountText.text = tool.UnlockRequireAmount.ToString();
                    MailMessageText.text = string.Format(UserService.GetUIText("RefundDescriptionText"), UserService.GetOtherText("ToolName", tool.ToolId), UserService.GetUIText(tool.UnlockType + "Text"));
                    break;
            }

            MailCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + currencyType.ToLower());
            UpdateScrollRect();
        }

        /// <summary>
        /// Mail collection goes through the server, while refund collection is applied locally by
        /// the panel. A row with neither property set only plays the click sound.
        /// </summary>
        public void OnRewardButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            if (MailInfo != null)
            {
                ViewManager.ServerMailPanelView.CollectMail(this);
            }
            else if (UserRefund != null)
            {
                ViewManager.ServerMailPanelView.CollectUserRefund(this);
            }
        }
    }
}

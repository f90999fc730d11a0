/*
 * Purchase panel for one customization, either a player outfit part or a decoration. Init picks
 * the matching background and shows the skill icon when the item has a bonus. For coin, gem or
 * cash unlocks, it shows either a diner-level lock or the price with a buy button coloured by
 * whether the player can pay; any other unlock type shows only the diner-level lock. Buying
 * unlocks the item and assigns it at once, and closing through the button resets the preview in
 * the player customization panel when that panel is open.
 */
using QUARENEX.Business;
using QUARENEX.Configuration;
using Pixio;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class BuyCustomizationPanelView : BasePanelView
    {
        public GameObject DecorationBackground;
        public GameObject PlayerCustomizationBackground;
        public GameObject SkillIcon;
        public Text CustomizationNameText;
        public Text CustomizationDescriptionText;
        public Button BuyButton;
        public Image BuyButtonBackground;
        public Image BuyCurrencyIcon;
        public Text BuyCurrencyAmountText;
        public GameObject LockedContainer;
        public Text LockedText;
        public UserCustomization UserCustomization { get; set; }
        public void Init(UserCustomization userCustomization)
        {
            UserCustomization = userCustomization;
            // Hat, body and head items use the player background; every other type, including an
            // unknown one, uses the decoration background.
            switch (UserCustomization.Customization.CustomizationType)
            {
                case "PlayerHat":
                case "PlayerBody":
                case "PlayerHead":
                    DecorationBackground.SetActive(false);
                    PlayerCustomizationBackground.SetActive(true);
                    break;
                default:
                    DecorationBackground.SetActive(true);
                    PlayerCustomizationBackground.SetActive(false);
                    break;
            }
            // A null or empty BonusType hides the skill icon.
            SkillIcon.gameObject.SetActive(!string.IsNullOrEmpty(UserCustomization.Customization.BonusType));
            CustomizationNameText.text = UserService.GetOtherText("CustomizationName", UserCustomization.CustomizationId);
            CustomizationDescriptionText.text = ViewManager.GetCustomizationDescription(UserCustomization);
            // Unlock types other than Coin, Gem and Cash have no price: they show the level lock.
            switch (UserCustomization.Customization.UnlockType)
            {
                case "Coin":
                case "Gem":
                case "Cash":
                    // The item is locked while the required diner level is above the player's;
                    // equal levels count as reached, so a level 5 requirement at level 5 shows the
                    // price.
                    if (UserCustomization.Customization.UnlockDinerLevel > UserService.UserData.DinerLevel)
                    {
                        BuyButton.gameObject.SetActive(false);
                        LockedContainer.SetActive(true);
                        LockedText.text = string.Format(UserService.GetUIText("ReachLevelText"), UserCustomization.Customization.UnlockDinerLevel);
                    }
                    else
                    {
                        BuyButton.gameObject.SetActive(true);
                        LockedContainer.SetActive(false);
                        BuyCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + UserCustomization.Customization.UnlockType.ToLower());
                        BuyCurrencyAmountText.text = Converters.ShortenNumberText(UserCustomization.Customization.UnlockCurrencyAmount);
                        ViewManager.UpdateBuyCurrencyText(BuyCurrencyAmountText, UserCustomization.Customization.UnlockType);
                    }
                    // Coin and cash prices grey out the button and stop clicks when the player
                    // cannot pay. Gem prices always keep it enabled and purple, leaving the check
                    // to CheckCanSpendCurrency at click time.
                    if (UserCustomization.Customization.UnlockType != "Gem")
                    {
                        var canBuy = UserService.CanSpendCurrency(UserCustomization.Customization.UnlockType, UserCustomization.Customization.UnlockCurrencyAmount);
                        // Turning off the Button component stops clicks without hiding the button.
                        BuyButton.enabled = canBuy;
                        BuyButtonBackground.sprite = ViewManager.UIAtlas.GetSprite(canBuy ? "button_blue_2" : "button_grey_2");
                    }
                    else
                    {
                        BuyButton.enabled = true;
                        BuyButtonBackground.sprite = ViewManager.UIAtlas.GetSprite("button_purple_2");
                    }
                    break;
                default:
                    BuyButton.gameObject.SetActive(false);
                    LockedContainer.SetActive(true);
                    LockedText.text = string.Format(UserService.GetUIText("ReachLevelText"), UserCustomization.Customization.UnlockDinerLevel);
                    break;
            }
            ViewManager.UpdateBuyCurrencyText(BuyCurrencyAmountText, UserCustomization.Customization.UnlockType);
            RefreshLanguage();
        }

        /// <summary>
        /// Clears the outfit preview in the player customization panel, only when that panel is
        /// active, before closing.
        /// </summary>
        public override void OnCloseButtonClick()
        {
            if (ViewManager.PlayerCustomizationPanelView.gameObject.activeSelf)
            {
                ViewManager.PlayerCustomizationPanelView.UpdateTemporaryCustomization(null);
            }
            base.OnCloseButtonClick();
        }

        public void OnBuyButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Unlocking, assigning and closing all run in the callback, so nothing changes unless
            // CheckCanSpendCurrency calls it.
            ViewManager.CheckCanSpendCurrency(UserCustomization.Customization.UnlockType, UserCustomization.Customization.UnlockCurrencyAmount, () =>
            {
                UserService.TrackStats("buy_customization_{0}", UserService.UserData.DinerLevel.ToString(), UserCustomization.CustomizationId.ToString(), string.Empty);
                // The item is unlocked and then assigned, so a bought item is applied at once.
                UserService.UnlockUserCustomization(UserCustomization, false);
                UserService.AssignUserCustomization(UserCustomization);
                Close();
            });
        }
    }
}

/*
 * Fills a result panel after a trigger-event choice and applies that choice when the player
 * confirms. Init stores the chosen TriggerEventOption and reference id and hides all three result
 * containers. The option's OutputType then picks the one container to show, along with the title,
 * description and button texts that go with it. OnCollectButtonClick later passes the same option
 * and id to UserService.ApplyTriggerEventOption. Init must therefore run before the button is
 * pressed, and the reward or effect is applied only at that click, not when the panel opens.
 */
using UnityEngine;
using UnityEngine.UI;
using QUARENEX.Business;
using QUARENEX.Services;

namespace QUARENEX.Views
{
    public class TriggerEventResultPanelView : BasePanelView
    {
        /// <summary>
        /// Option being shown. Init sets it, and OnCollectButtonClick reads it again to apply it.
        /// </summary>
        public TriggerEventOption _triggerEventOption;
        public Text ResultTitleText;
        public GameObject EarnContainer;
        public Image EarnIcon;
        public Text EarnTypeText;
        public Text EarnAmountText;
        public GameObject EffectContainer;
        public Image EffectIcon;
        public Text EffectText;
        public GameObject CustomizationContainer;
        public Image CustomizationIcon;
        public Text ResultDescriptionText;
        public Text CollectButtonText;

        private bool _hasDoubleVideoEventReward = false;
        /// <summary>
        /// Id given to Init. Only the EarnIngredient case reads it for display, but it is always
        /// forwarded to ApplyTriggerEventOption on collect.
        /// </summary>
        private int _referenceId;

        /// <summary>
        /// referenceId defaults to 0. The reward sound plays first for every outcome, including the
        /// ones shown with the fail title.
        /// </summary>
        public void Init(TriggerEventOption triggerEventOption, int referenceId = 0)
        {
            SoundManager.Play("SFX_reward");
            this._triggerEventOption = triggerEventOption;
            this._referenceId = referenceId;

            // All three containers start hidden, so only the one enabled by the matching case
            // below is visible. An OutputType not listed in the switch leaves all three hidden and
            // leaves the texts as they were.
            EarnContainer.SetActive(false);
            EffectContainer.SetActive(false);
            CustomizationContainer.SetActive(false);

            // The option's own icon fills both the earn and effect icons as a default; the
            // currency and ingredient cases then replace EarnIcon with their own sprite. A null or
            // empty Icon keeps whatever sprites were there before.
            if (string.IsNullOrEmpty(this._triggerEventOption.Icon) == false)
            {
                EarnIcon.sprite = ViewManager.UIAtlas.GetSprite(this._triggerEventOption.Icon);
                EffectIcon.sprite = ViewManager.UIAtlas.GetSprite(this._triggerEventOption.Icon);
            }

            // One amount serves every case. It is shown as a plain number for the earn cases, as a
            // timer (cast to int, so any fraction is dropped) for the period and refresh cases,
            // and times 100 as a percentage for the price and cook-period decrease cases. It is
            // written to EarnAmountText even when the earn container stays hidden.
            var value = UserService.GetTriggerEventOptionOutputAmount(this._triggerEventOption);
            EarnAmountText.text = value.ToString();

            // Earn and unlock cases use the success title and CollectText, while effect cases use
            // OkayText. The three that hurt the player (IncreaseCookPeriod, IncreaseShopPrice,
            // IncreaseShopRefreshTime) use the fail title and wrap the effect text in red
            // rich-text tags.
            switch (this._triggerEventOption.OutputType)
            {
                case "EarnCoin":
                    EarnContainer.SetActive(true);
                    ResultTitleText.text = UserService.GetUIText("TriggerEventSuccessTitleText");
                    EarnTypeText.text = UserService.GetUIText("CoinText");
                    EarnIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_coin");
                    ResultDescriptionText.text = UserService.GetUIText("HereIsRewardText");
                    CollectButtonText.text = UserService.GetUIText("CollectText");
                    break;
                case "EarnGem":
                    EarnContainer.SetActive(true);
                    ResultTitleText.text = UserService.GetUIText("TriggerEventSuccessTitleText");
                    EarnTypeText.text = UserService.GetUIText("GemText");
                    EarnIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_gem");
                    ResultDescriptionText.text = UserService.GetUIText("HereIsRewardText");
                    CollectButtonText.text = UserService.GetUIText("CollectText");
                    break;
                case "EarnCash":
                    EarnContainer.SetActive(true);
                    ResultTitleText.text = UserService.GetUIText("TriggerEventSuccessTitleText");
                    EarnTypeText.text = UserService.GetUIText("CashText");
                    EarnIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_cash");
                    ResultDescriptionText.text = UserService.GetUIText("HereIsRewardText");
                    CollectButtonText.text = UserService.GetUIText("CollectText");
                    break;
                case "EarnMagicPowder":
                    EarnContainer.SetActive(true);
                    ResultTitleText.text = UserService.GetUIText("TriggerEventSuccessTitleText");
                    EarnTypeText.text = UserService.GetUIText("MagicPowderText");
                    EarnIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_magicpowder");
                    ResultDescriptionText.text = UserService.GetUIText("HereIsRewardText");
                    CollectButtonText.text = UserService.GetUIText("CollectText");
                    break;
                case "EarnIngredient":
                    EarnContainer.SetActive(true);
                    ResultTitleText.text = UserService.GetUIText("TriggerEventSuccessTitleText");
                    // The ingredient is looked up by the referenceId argument rather than the
                    // option's OutputReferenceId. Its rarity text replaces a currency name and its
                    // icon replaces the option icon.
                    var ingredient = UserService.GetIngredient(referenceId);
                    ViewManager.UpdateRarityText(EarnTypeText, ingredient.Rarity);
                    EarnIcon.sprite = ViewManager.UIAtlas.GetSprite(ingredient.Icon);
                    ResultDescriptionText.text = UserService.GetUIText("HereIsRewardText");
                    CollectButtonText.text = UserService.GetUIText("CollectText");
                    break;
                case "UnlockCustomization":
                    CustomizationContainer.SetActive(true);
                    ResultTitleText.text = UserService.GetUIText("TriggerEventSuccessTitleText");
                    // The customization is looked up by the option's OutputReferenceId and drawn
                    // from the decoration atlas. Its localized name fills the first placeholder of
                    // the YouReceivedText2 format.
                    var customization = UserService.GetCustomization(triggerEventOption.OutputReferenceId);
                    CustomizationIcon.sprite = ViewManager.DecorationAtlas.GetSprite(customization.Icon);
                    string formatText = UserService.GetUIText("YouReceivedText2");
                    ResultDescriptionText.text = string.Format(formatText, UserService.GetOtherText("CustomizationName", customization.CustomizationId));
                    CollectButtonText.text = UserService.GetUIText("CollectText");
                    break;
                case "IncreaseCookPeriod":
                    EffectContainer.SetActive(true);
                    // The increase is prefixed with "+" and shown in red, since a longer cook
                    // period counts as a failed event.
                    EffectText.text = "<color=#FF0000>+" + Converters.UnitTimerText((int)value, true, 2) + "</color>";
                    ResultTitleText.text = UserService.GetUIText("TriggerEventFailTitleText");
                    ResultDescriptionText.text = UserService.GetUIText("IncreaseCookPeriodText");
                    CollectButtonText.text = UserService.GetUIText("OkayText");
                    break;
                case "DecreaseCookPeriod":
                    EffectContainer.SetActive(true);
                    // The fraction becomes a percentage: a value of 0.25 gives the text -25%.
                    EffectText.text = "-" + (value * 100) + "%";
                    ResultTitleText.text = UserService.GetUIText("TriggerEventSuccessTitleText");
                    ResultDescriptionText.text = UserService.GetUIText("DecreaseCookPeriodText");
                    CollectButtonText.text = UserService.GetUIText("OkayText");
                    break;
                case "AutoMagicPowder":
                    EffectContainer.SetActive(true);
                    EffectText.text = Converters.UnitTimerText((int)value, true, 2);
                    ResultTitleText.text = UserService.GetUIText("TriggerEventSuccessTitleText");
                    ResultDescriptionText.text = UserService.GetUIText("InfiniteMagicPowderText");
                    CollectButtonText.text = UserService.GetUIText("OkayText");
                    break;
                case "IncreaseShopPrice":
                    EffectContainer.SetActive(true);
                    // This uses the same percentage form as the decrease cases, but with a plus
                    // sign and red colour: 0.1 gives +10% in red.
                    EffectText.text = "<color=#FF0000>+" + (value * 100) + "%</color>";
                    ResultTitleText.text = UserService.GetUIText("TriggerEventFailTitleText");
                    ResultDescriptionText.text = UserService.GetUIText("IncreaseShopPriceText");
                    CollectButtonText.text = UserService.GetUIText("OkayText");
                    break;
                case "DecreaseShopPrice":
                    EffectContainer.SetActive(true);
                    EffectText.text = "-" + (value * 100) + "%";
                    ResultTitleText.text = UserService.GetUIText("TriggerEventSuccessTitleText");
                    ResultDescriptionText.text = UserService.GetUIText("DecreaseShopPriceText");
                    CollectButtonText.text = UserService.GetUIText("OkayText");
                    break;
                case "IncreaseShopRefreshTime":
                    EffectContainer.SetActive(true);
                    EffectText.text = "<color=#FF0000>+" + Converters.UnitTimerText((int)value, true, 2) + "</color>";
                    ResultTitleText.text = UserService.GetUIText("TriggerEventFailTitleText");
                    ResultDescriptionText.text = UserService.GetUIText("IncreaseShopRefreshTimeText");
                    CollectButtonText.text = UserService.GetUIText("OkayText");
                    break;
                case "DecreaseShopRefreshTime":
                    EffectContainer.SetActive(true);
                    // A decrease of time has no colour tag, matching the other success effects.
                    EffectText.text = "-" + Converters.UnitTimerText((int)value, true, 2);
                    ResultTitleText.text = UserService.GetUIText("TriggerEventSuccessTitleText");
                    ResultDescriptionText.text = UserService.GetUIText("DecreaseShopRefreshTimeText");
                    CollectButtonText.text = UserService.GetUIText("OkayText");
                    break;
            }

            RefreshLanguage();
        }

        /// <summary>
        /// The option is applied with the id stored by Init before the scene-switch overlay starts.
        /// The overlay callback then closes this panel and the trigger event panel beneath it and
        /// resumes the map music, with MapType.Kitchen passed as the target map.
        /// </summary>
        public void OnCollectButtonClick()
        {
            SoundManager.PlayButtonCollect();
            UserService.ApplyTriggerEventOption(this._triggerEventOption, this._referenceId);
            ViewManager.GameOverlayView.ShowSwitchSceneOverlay(() =>
            {
                Close();
                ViewManager.TriggerEventPanelView.Close();
                ViewManager.ResumeMapMusic();
            }, MapType.Kitchen, false);
        }
    }
}

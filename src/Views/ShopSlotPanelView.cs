/*
 * Shows the purchase popup for one shop offer: the ingredient, its rarity, the offered and owned
 * quantities, and the price. The offer's unlock type picks the action: Video shows only the
 * rewarded-video button, a zero amount shows the free button, and any other amount shows the buy
 * button. The purchase itself is the callback passed to Init, which runs after the currency check
 * or after the ad, and the popup closes right after.
 */
using QUARENEX.Business;
using Melsatra;
using System;
using UnityEngine;
using UnityEngine.UI;
using Melsatra.AdsService;

namespace QUARENEX.Views
{
    public class ShopSlotPanelView : BasePanelView
    {
        public Text TitleText;
        public GameObject IngredientContainer;
        public Image IngredientIcon;
        public Text IngredientRarityText;
        public Text IngredientQuantityText;
        public Text OwnedIngredientQuantityText;

        public Button BuyButton;
        public Image BuyButtonBackground;
        public Image BuyCurrencyIcon;
        public Text BuyCurrencyAmountText;
        public Button VideoButton;
        public Button FreeButton;

        private Action _callback;
        private string _unlockType;
        private int _unlockRequireAmount;
        private bool _adsWatched;
        
        private IAdsService _AdsService;
        /// <summary>
        /// Resolved lazily from the SC container; while no IAdsService is registered it stays null,
        /// and the lookup is tried again on each access.
        /// </summary>
        protected IAdsService AdsService
        {
            get
            {
                if(this._AdsService == null)
                {
                    Melsatra.SC.TryResolve<IAdsService>(out _AdsService);
                }
                return this._AdsService;
            }
        }

        public UserShopSlot UserShopSlot { get; set; }

        public void Init(UserShopSlot userShopSlot, Action callback)
        {
            UserShopSlot = userShopSlot;
            _callback = callback;
            // Reset on every Init so that a reused popup can play an ad again.
            _adsWatched = false;

            IngredientContainer.SetActive(UserShopSlot.ShopBuyConfig != null);

            var userIngredient = UserService.GetUserIngredient(UserShopSlot.ShopBuyConfig.IngredientId);

            TitleText.text = string.Format(UserService.GetUIText("BuyShopSlotPanelText1"), UserService.GetOtherText("IngredientName", userIngredient.IngredientId));
            ViewManager.UpdateRarityText(IngredientRarityText, userIngredient.Ingredient.Rarity);
            IngredientIcon.sprite = ViewManager.UIAtlas.GetSprite(userIngredient.Ingredient.Icon);
            IngredientQuantityText.text = "x" + UserShopSlot.ShopBuyConfig.Quantity.ToString();
            OwnedIngredientQuantityText.text = userIngredient.Quantity.ToString();
            _unlockType = UserShopSlot.ShopBuyConfig.UnlockType;
            _unlockRequireAmount = UserShopSlot.ShopBuyConfig.UnlockRequireAmount;
            
            BuyCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + _unlockType.ToLower());
            BuyCurrencyAmountText.text = Converters.ShortenNumberText(_unlockRequireAmount);
            
            ViewManager.UpdateBuyCurrencyText(BuyCurrencyAmountText, _unlockType);

            if (_unlockType != "Video")
            {
                VideoButton.gameObject.SetActive(false);
                FreeButton.gameObject.SetActive(_unlockRequireAmount == 0);
                BuyButton.gameObject.SetActive(_unlockRequireAmount > 0);

                // Non-gem prices disable the button and grey it out when the player cannot afford
                // them; gem prices keep the button enabled with purple art.
                if (_unlockType != "Gem")
                {
                    bool interactable = UserService.CanSpendCurrency(_unlockType, _unlockRequireAmount);
                    BuyButton.enabled = interactable;
                    BuyButtonBackground.sprite = ViewManager.UIAtlas.GetSprite(interactable ? "button_blue_2" : "button_grey_2");
                }
                else
                {
                    BuyButton.enabled = true;
                    BuyButtonBackground.sprite = ViewManager.UIAtlas.GetSprite("button_purple_2");
                }
            }
            else
            {
                VideoButton.gameObject.SetActive(true);
                FreeButton.gameObject.SetActive(false);
                BuyButton.gameObject.SetActive(false);
            }

            RefreshLanguage();
        }

        public override void OnCloseButtonClick()
        {
            // Closing a video offer with the close button counts as a declined video in the
            // shopbuy_video stat.
            if (_unlockType == "Video") {
                UserService.TrackStats("shopbuy_video", "no", string.Empty, string.Empty);
            }
            base.OnCloseButtonClick();
        }

        public void OnBuyButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.CheckCanSpendCurrency(_unlockType, _unlockRequireAmount, () =>
            {
                // The callback runs before Close, so the purchase is applied while this popup is
                // still open.
                _callback();
                Close();
            });
        }

        public void OnVideoButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            Debug.Log(AdsService);

            // The cheat flag grants the offer at once without showing an ad.
            if (UserService.CheatSkipVideo)
            {
                HandleAdsWatched();
                return;
            }

            // With no ads service, or no ad ready for the default zone, the no-ads panel opens and
            // nothing is granted.
            if (AdsService == null || !AdsService.HasAds(ProjectApplicationDetails.CurrentDetails.DefaultAdZoneKey))
            {
                ViewManager.NoAdsPanelView.Show();
                ViewManager.NoAdsPanelView.Init();
                return;
            }

            // _adsWatched stops repeated taps from starting a second ad. Sound is paused for the
            // ad and resumed in its callback, which grants the offer only when the ad played.
            if (!_adsWatched)
            {
                UserService.TrackStats("shopbuy_video", "yes", string.Empty, string.Empty);
                _adsWatched = true;
                SoundManager.Pause();
                AdsService.PlayAd(ProjectApplicationDetails.CurrentDetails.DefaultAdZoneKey, (played) =>
                    {
                        SoundManager.Resume();
                        if (played)
                        {
                            HandleAdsWatched();
                        }
                    }
                );
            }
        }

        private void HandleAdsWatched()
        {
            // Counts one video toward the WatchVideo achievement, then grants the offer and
            // closes; the cheat path goes through here too.
            UserService.UpdateAchievementAmount("WatchVideo", 1);
            _callback();
            Close();
        }
    }
}

/*
 * Shows one booster for sale with its icon, name, description and price. For boosters whose reward
 * group contains magic powder, it also shows how much the player owns and keeps that figure
 * current through a subscription. The buy button opens the booster purchase panel for this
 * product.
 */
using QUARENEX.Business;
using QUARENEX.Configuration;
using QUARENEX.Views;
using Pixio;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class BoosterElementView : BaseElementView
    {
        public Image StoreProductIcon;
        public Text StoreProductNameText;
        public Text StoreProductDescriptionText;
        public Text StoreProductOwnedText;
        public Image BuyCurrencyIcon;
        public Text BuyCurrencyAmountText;

        private StoreProduct _storeProduct;

        public void Init(StoreProduct storeProduct)
        {
            UpdateScrollRect();
            _storeProduct = storeProduct;
            StoreProductIcon.sprite = ViewManager.UIAtlas.GetSprite(storeProduct.Icon);
            StoreProductIcon.SetNativeSize();
            BuyCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + storeProduct.PurchaseType.ToLower());
            BuyCurrencyAmountText.text = storeProduct.PurchaseCost.ToString();
            Resubscribe();
        }

        public void Resubscribe()
        {
            // Clearing first means repeated calls from BoosterPanelView.Init leave a single
            // subscription.
            ClearDisposables();
            // The texts are set here rather than in Init, so they are fetched again each time the
            // shop reopens.
            StoreProductNameText.text = UserService.GetOtherText("StoreProductName", _storeProduct.StoreProductId);
            StoreProductDescriptionText.text = ViewManager.GetBoosterDescription(_storeProduct);
            if (UserService.GetRewardList(_storeProduct.RewardGroup).Any(x => x.RewardType == "MagicPowder"))
            {
                StoreProductOwnedText.gameObject.SetActive(true);
                _userData = UserService.UserData;
                // Only magic-powder boosters subscribe; other rows hold no subscriptions.
                AddDisposable(PropertyWeakSubscription.Subscribe<UserData, int>(_userData, () => _userData.UserMagicPowder, () => OnUserMagicPowderChanged()));
                OnUserMagicPowderChanged();
            }
            else
            {
                StoreProductOwnedText.gameObject.SetActive(false);
            }
        }
        UserData _userData;
        public void OnUserMagicPowderChanged()
        {
            // GetUIText returns a format string, and its {0} receives the owned amount.
            StoreProductOwnedText.text = string.Format(UserService.GetUIText("OwnedQuantityText"), _userData.UserMagicPowder);
        }

        public void OnBuyButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.BuyBoosterPanelView.Show(true);
            ViewManager.BuyBoosterPanelView.Init(_storeProduct);
        }
    }
}

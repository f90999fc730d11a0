/*
 * Shows one gem offer. Init reads the product's first reward for the gem amount and shows its
 * price. The buy button either starts a real-money store purchase, or spends another currency,
 * grants the reward group at once and opens the earn panel.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Melsatra;
using Spine.Unity;
using QUARENEX.Business;
using QUARENEX.Services;

namespace QUARENEX.Views
{
    public class NotEnoughGemElementView : BaseUIView
    {
        public Image StoreProductIcon;
        public Text GemAmountText;
        public Text BuyIAPText;
        private StoreProduct _storeProduct;
        private Reward _reward;

        public void Init(StoreProduct storeProduct)
        {
            _storeProduct = storeProduct;
            // The displayed amount comes only from the first reward of the group.
            _reward = UserService.GetRewardList(_storeProduct.RewardGroup).First();
            StoreProductIcon.sprite = ViewManager.UIAtlas.GetSprite(storeProduct.Icon);
            StoreProductIcon.SetNativeSize();
            GemAmountText.text = Converters.ShortenNumberText(_reward.RewardAmount);
            BuyIAPText.gameObject.SetActive(true);
            // The price is formatted into the localized USDText template.
            BuyIAPText.text = string.Format(UserService.GetUIText("USDText"), storeProduct.PurchaseCost);
        }

        public void OnBuyButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            if (_storeProduct.PurchaseType == "IAP")
            {
                // With CheatBuyIAP set, the reward group is granted directly without going through
                // the store.
                if (UserService.CheatBuyIAP)
                {
                    UserService.EarnRewardGroup(_storeProduct.RewardGroup);
                    ViewManager.EarnPanelView.Show(true);
                    ViewManager.EarnPanelView.Init(_storeProduct);
                }
                else if (!ViewManager.StoreProductPanelView.IsPurchasing)
                {
                    ViewManager.StoreProductPanelView.IsPurchasing = true;
                    SC.Resolve<IAPService>().Purchase(_storeProduct.Sku);
                }
            }
            else
            {
                // PurchaseCost is truncated to int for non-IAP products; spending and rewards run
                // only inside the check's callback.
                ViewManager.CheckCanSpendCurrency(_storeProduct.PurchaseType, (int)_storeProduct.PurchaseCost, () =>
                {
                    UserService.SpendCurrency(_storeProduct.PurchaseType, (int)_storeProduct.PurchaseCost);
                    UserService.EarnRewardGroup(_storeProduct.RewardGroup);
                    ViewManager.EarnPanelView.Show(true);
                    ViewManager.EarnPanelView.Init(_storeProduct);
                });
            }
        }
    }
}

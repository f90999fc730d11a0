/*
 * Confirmation panel for buying one booster: Init shows its icon, name, description and shortened
 * price. The buy button spends the cost and grants the reward group once the purchase is allowed.
 */
using QUARENEX.Business;
using QUARENEX.Configuration;
using Pixio;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class BuyBoosterPanelView : BasePanelView
    {
        public Text TitleText;
        public Image StoreProductIcon;
        public Text DescriptionText;
        public Text GemAmountText;
        private StoreProduct _storeProduct { get; set; }
        public void Init(StoreProduct storeProduct)
        {
            _storeProduct = storeProduct;
            StoreProductIcon.sprite = ViewManager.UIAtlas.GetSprite(storeProduct.Icon);
            TitleText.text = UserService.GetOtherText("StoreProductName", _storeProduct.StoreProductId);
            DescriptionText.text = ViewManager.GetBoosterDescription(_storeProduct);
            GemAmountText.text = Converters.ShortenNumberText((int)_storeProduct.PurchaseCost);
            RefreshLanguage();
        }

        public void OnBuyButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Stats, spending, the reward and the earn panel all run inside the callback passed to
            // CheckCanSpendCurrency, so they depend on it calling back.
            ViewManager.CheckCanSpendCurrency(_storeProduct.PurchaseType, (int)_storeProduct.PurchaseCost, () =>
            {
                UserService.TrackStats("buy_booster_{0}", UserService.UserData.DinerLevel.ToString(), _storeProduct.StoreProductId.ToString(), string.Empty);
                // The cost is cast to int for both spending and display.
                UserService.SpendCurrency(_storeProduct.PurchaseType, (int)_storeProduct.PurchaseCost);
                UserService.EarnRewardGroup(_storeProduct.RewardGroup, false);
                ViewManager.EarnPanelView.Show(true);
                ViewManager.EarnPanelView.Init(_storeProduct);
                Close();
            });
        }
    }
}

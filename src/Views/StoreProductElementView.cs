/*
 * Shows one store product that grants a single reward. Init takes the first reward of the
 * product's group for the icon and amount, and Resubscribe writes the localized price. Visibility
 * follows the same phone-or-tablet flags as bundle rows unless it is forced. Buying depends on
 * PurchaseType: the value "IAP" goes through the store purchase, or grants at once with
 * CheatBuyIAP. Any other value is treated as a currency name, which is checked for affordability,
 * spent and then rewarded.
 */
using System.Linq;
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class StoreProductElementView : BaseElementView
    {
        private StoreProduct _storeProduct;
        private Reward _reward;

        public Image StoreProductIcon;
        public Text ProductAmountText;
        public Text BuyIAPText;

        public void Init(StoreProduct storeProduct)
        {
            UpdateScrollRect();
            _storeProduct = storeProduct;
            // First() throws on an empty reward group, and only this first reward is shown even if
            // the group holds more.
            _reward = UserService.GetRewardList(_storeProduct.RewardGroup).First();
            StoreProductIcon.sprite = ViewManager.UIAtlas.GetSprite(storeProduct.Icon);
            // Resizes the image to the new sprite's own pixel size, so icons of different sizes
            // keep their proportions.
            StoreProductIcon.SetNativeSize();
            ProductAmountText.text = _reward.RewardAmount.ShortenNumberText();
            ViewManager.UpdateCurrencyText(ProductAmountText, _reward.RewardType);

            Resubscribe();
        }
        
        public void Resubscribe()
        {
            BuyIAPText.text = string.Format(UserService.GetUIText("USDText"),
                _storeProduct.PurchaseCost);
        }

        public void UpdateShowState(bool forceShow = false)
        {
            if (forceShow)
            {
                gameObject.SetActive(true);
                return;
            }

            // Same threshold as bundle rows: portrait 9:16 (0.5625) picks IPhoneShow, and 3:4
            // (0.75) picks IPadShow.
            if (Camera.main.aspect < 0.6f)
            {
                gameObject.SetActive(_storeProduct.IPhoneShow);
            }
            else
            {
                gameObject.SetActive(_storeProduct.IPadShow);
            }
        }

        public void OnBuyButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            // The exact string "IAP" selects real-money buying; every other value goes to the
            // currency branch.
            if (_storeProduct.PurchaseType == "IAP")
            {
                if (UserService.CheatBuyIAP)
                {
                    UserService.EarnRewardGroup(_storeProduct.RewardGroup);
                    ViewManager.EarnPanelView.Show(true);
                    ViewManager.EarnPanelView.Init(_storeProduct);
                }
                else
                {
                    // The flag is shared through the panel, so a second purchase cannot start
                    // while one is pending.
                    if (!ViewManager.StoreProductPanelView.IsPurchasing)
                    {
                        ViewManager.StoreProductPanelView.IsPurchasing = true;
                        Melsatra.SC.Resolve<Services.IAPService>().Purchase(_storeProduct.Sku);
                    }
                }
            }
            else
            {
                // The cost is cast to int, which truncates any fraction; for example, 4.99 becomes
                // 4 for both the check and the spend.
                ViewManager.CheckCanSpendCurrency(
                    _storeProduct.PurchaseType,
                    (int) _storeProduct.PurchaseCost,
                    () =>
                    {
                        // Runs only when the check lets the purchase go ahead. The currency is
                        // spent before the rewards are granted, and the earn panel is shown before
                        // Init fills it.
                        UserService.SpendCurrency(
                            _storeProduct.PurchaseType,
                            (int) _storeProduct.PurchaseCost);

                        UserService.EarnRewardGroup(_storeProduct.RewardGroup);
                        ViewManager.EarnPanelView.Show(true);
                        ViewManager.EarnPanelView.Init(_storeProduct);
                    });
            }
        }
    }
}

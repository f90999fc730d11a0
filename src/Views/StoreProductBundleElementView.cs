/*
 * Shows one bundle offer in the store list. Init stores the product and fills three reward icons
 * and amounts from its reward group. Resubscribe then sets the localized name and price. The store
 * panel calls Resubscribe and UpdateShowState again on each opening, so text and visibility follow
 * the current language and screen shape. A buy tap grants the rewards at once in the editor or
 * when CheatBuyIAP is set; otherwise it starts a store purchase, guarded by the panel's shared
 * IsPurchasing flag.
 */
using System.Collections.Generic;
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class StoreProductBundleElementView : BaseElementView
    {
        private StoreProduct _storeProduct;

        public Text StoreProductNameText;
        public List<Image> RewardIconList;
        public List<Text> RewardAmountTextList;
        public Text BuyIAPText;

        /// <summary>
        /// Must run before Resubscribe, UpdateShowState or a buy tap, since all of them read
        /// _storeProduct.
        /// </summary>
        public void Init(StoreProduct storeProduct)
        {
            UpdateScrollRect();
            _storeProduct = storeProduct;

            var rewardList = UserService.GetRewardList(storeProduct.RewardGroup);
            // Always fills exactly three slots, so the reward group needs at least three rewards
            // and both lists need at least three entries, or the indexing throws.
            for (int i = 0; i < 3; i++)
            {
                RewardIconList[i].sprite = ViewManager.UIAtlas.GetSprite(
                    "icon_" + rewardList[i].RewardType.ToLower());
                RewardAmountTextList[i].text = rewardList[i].RewardAmount.ShortenNumberText();
                // Called after the amount is written, so the helper works on the filled text for
                // this reward type.
                ViewManager.UpdateCurrencyText(
                    RewardAmountTextList[i], rewardList[i].RewardType);
            }
            
            Resubscribe();
        }

        public void Resubscribe()
        {
            StoreProductNameText.text = UserService.GetOtherText(
                "StoreProductName", _storeProduct.StoreProductId);
            // PurchaseCost is inserted into a localized format string, so the price layout comes
            // from the UI text table.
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

            // Aspect is width over height. A 9:16 portrait phone gives 0.5625 and uses IPhoneShow;
            // a 3:4 tablet gives 0.75 and uses IPadShow.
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

            // This path grants the rewards and opens the earn panel without calling the purchase
            // service.
            if (Application.isEditor || UserService.CheatBuyIAP)
            {
                UserService.EarnRewardGroup(_storeProduct.RewardGroup);
                ViewManager.EarnPanelView.Show(true);
                ViewManager.EarnPanelView.Init(_storeProduct);
            }
            else
            {
                // IsPurchasing lives on the store panel and is shared by every row, so taps on any
                // product are ignored while it is set; this code only sets it.
                if (!ViewManager.StoreProductPanelView.IsPurchasing)
                {
                    ViewManager.StoreProductPanelView.IsPurchasing = true;
                    Melsatra.SC.Resolve<Services.IAPService>().Purchase(_storeProduct.Sku);
                }
            }
        }
    }
}

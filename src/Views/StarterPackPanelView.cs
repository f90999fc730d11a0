/*
 * Shows the limited-time starter bundle and starts its in-app purchase. Init splits the bundle's
 * rewards into headline rewards (tools and customizations), shown in a one- or two-item layout,
 * and up to three currency rows below. It then fills the value and price labels and subscribes to
 * the pack's state and countdown. The panel closes itself as soon as the pack's action type
 * becomes Cooldown, and at once if it already is. Buying goes through IAPService with the
 * product's SKU, unless another purchase is already marked as in progress.
 */
using DG.Tweening;
using QUARENEX.Business;
using Melsatra;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class StarterPackPanelView : BasePanelView
    {
        private UserStarterPack _userStarterPack;

        public Text BundleNameText;
        public Text RemainTimeText;

        public GameObject SingleContainer;
        public Image SingleTopIcon;
        public PetAnimator SinglePetAnimator;
        public Text SingleDescriptionText;

        public GameObject DoubleContainer;
        public Image DoubleTopIcon1;
        public Image DoubleTopIcon2;
        public PetAnimator DoublePetAnimator1;
        public PetAnimator DoublePetAnimator2;
        public Text DoubleDescriptionText;

        public System.Collections.Generic.List<GameObject> CurrencyContainerList;
        public System.Collections.Generic.List<Text> CurrencyTypeTextList;
        public System.Collections.Generic.List<Image> CurrencyIconList;
        public System.Collections.Generic.List<Text> CurrencyAmountTextList;

        public Text BundleValueText;
        public Text BuyButtonText;

        public void Init()
        {
            _userStarterPack = UserService.UserStarterPack;
            UserService.ReadUserStarterPack();
            BundleNameText.text = UserService.GetOtherText("StoreProductName", _userStarterPack.StoreProduct.StoreProductId);

            var rewardList = UserService.GetRewardList(_userStarterPack.StoreProduct.RewardGroup);
            // Rewards of type Tool or Customization form the top list and all other types form the
            // bottom list, each keeping its original order.
            var topRewards = rewardList.Where(x => x.RewardType == "Tool" || x.RewardType == "Customization").ToList();
            var bottomRewards = rewardList.Except(topRewards).ToList();

            // Exactly one top reward uses the single layout; any other count uses the double
            // layout and reads the first two entries.
            if (topRewards.Count() == 1)
            {
                SingleContainer.SetActive(true);
                DoubleContainer.SetActive(false);

                UpdateTopReward(SingleTopIcon, SinglePetAnimator, topRewards[0]);

                SingleDescriptionText.text = UserService.GetOtherText("StoreProductDescription", _userStarterPack.StoreProduct.StoreProductId);
            }
            else
            {
                SingleContainer.SetActive(false);
                DoubleContainer.SetActive(true);

                UpdateTopReward(DoubleTopIcon1, DoublePetAnimator1, topRewards[0]);
                UpdateTopReward(DoubleTopIcon2, DoublePetAnimator2, topRewards[1]);

                DoubleDescriptionText.text = UserService.GetOtherText("StoreProductDescription", _userStarterPack.StoreProduct.StoreProductId);
            }

            // There are three currency rows: rows beyond the length of the bottom list are hidden,
            // and bottom rewards past the third are not shown.
            for (var i = 0; i < 3; i++)
            {
                if (i < bottomRewards.Count())
                {
                    CurrencyContainerList[i].SetActive(true);
                    CurrencyTypeTextList[i].text = UserService.GetUIText(bottomRewards[i].RewardType + "Text");
                    CurrencyIconList[i].sprite = ViewManager.UIAtlas.GetSprite("store_product_" + bottomRewards[i].RewardType.ToLower());
                    ViewManager.UpdateCurrencyText(CurrencyAmountTextList[i], bottomRewards[i].RewardType);
                    // The amount is set after UpdateCurrencyText, so it replaces any text that
                    // call may have set.
                    CurrencyAmountTextList[i].text = bottomRewards[i].RewardAmount.ToString();
                }
                else
                {
                    CurrencyContainerList[i].SetActive(false);
                }
            }

            BundleValueText.text = string.Format(UserService.GetUIText("StarterPackPanelText2"), _userStarterPack.StoreProduct.BundleValue);
            // The price is formatted into the USDText template from PurchaseCost.
            BuyButtonText.text = string.Format(UserService.GetUIText("USDText"), _userStarterPack.StoreProduct.PurchaseCost);
            
            AddDisposable(PropertyWeakSubscription.Subscribe(_userStarterPack, () => _userStarterPack.ActionType, OnActionTypeChanged));
            OnActionTypeChanged();

            AddDisposable(PropertyWeakSubscription.Subscribe(_userStarterPack, () => _userStarterPack.ActionRemainTime, OnRemainTimeChanged));
            OnRemainTimeChanged();

            RefreshLanguage();
        }

        private void UpdateTopReward(Image topIcon, PetAnimator topPetAnimator, Reward reward)
        {
            // A customization of type KitchenPet is shown as an animated pet in its Ready state;
            // every other top reward uses a static icon.
            if (reward.RewardType == "Customization" && UserService.GetCustomization(reward.RewardReferenceId).CustomizationType
                == "KitchenPet")
            {
                topIcon.gameObject.SetActive(false);
                topPetAnimator.gameObject.SetActive(true);
                topPetAnimator.Init(reward.RewardReferenceId, "Ready", true);
            }
            else
            {
                topIcon.gameObject.SetActive(true);
                topPetAnimator.gameObject.SetActive(false);
                UpdateTopIcon(topIcon, reward);
            }
        }

        public void UpdateTopIcon(Image icon, Reward reward)
        {
            // Reward types other than Tool and Customization leave the icon's sprite unchanged.
            switch (reward.RewardType)
            {
                case "Tool":
                    var tool = UserService.GetTool(reward.RewardReferenceId);
                    icon.sprite = ViewManager.UIAtlas.GetSprite(tool.Icon);
                    break;
                case "Customization":
                    icon.sprite = ViewManager.GetCustomizationSprite(reward.RewardReferenceId);
                    break;
            }
        }

        public void OnActionTypeChanged()
        {
            if (_userStarterPack.ActionType == "Cooldown")
            {
                Close();
            }
        }

        public void OnRemainTimeChanged()
        {
            RemainTimeText.text = string.Format(UserService.GetUIText("StarterPackPanelText1"), Converters.UnitTimerText(_userStarterPack.ActionRemainTime));
        }

        public void OnBuyButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            
            // With the cheat flag the pack is granted directly: the panel closes, a success alert
            // opens, and then PurchaseUserStarterPack runs without any store call.
            if (UserService.CheatBuyIAP)
            {
                Close();
                ViewManager.AlertPanelView.Show();
                ViewManager.AlertPanelView.Init(UserService.GetUIText("BundlePurchaseSuccessText"));
                UserService.PurchaseUserStarterPack(_userStarterPack.StoreProduct);
            }
            else if (!ViewManager.StoreProductPanelView.IsPurchasing)
            {
                // IsPurchasing is a flag on StoreProductPanelView that this panel also reads, so a
                // purchase already in progress blocks new attempts here. The attempt is tracked
                // with the diner level before the flag is set and the store purchase starts.
                UserService.TrackStats("starterpack_purchaseattempt", UserService.UserData.DinerLevel.ToString(), string.Empty, string.Empty);
                ViewManager.StoreProductPanelView.IsPurchasing = true;
                SC.Resolve<QUARENEX.Services.IAPService>().Purchase(_userStarterPack.StoreProduct.Sku);
            }
        }

        public override void OnCloseButtonClick()
        {
            // Each close through the button is tracked together with the current diner level.
            UserService.TrackStats("starterpack_close", UserService.UserData.DinerLevel.ToString(), string.Empty, string.Empty);
            base.OnCloseButtonClick();
        }
    }
}

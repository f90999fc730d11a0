/*
 * Lists the player's stored ingredients and offers the storage capacity upgrade. The first Init
 * builds one element per user ingredient, ordered by SortOrder, and caches the user data; later
 * Inits only resubscribe those elements, whose subscriptions Close clears. The panel watches
 * InventoryLevel to refresh the capacity line and upgrade offer. Its upgrade container opens with
 * a scale animation that also prices the next level and greys out unaffordable non-gem upgrades.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Melsatra;
using QUARENEX.Business;

namespace QUARENEX.Views
{
    public class IngredientPanelView : BasePanelView
    {
        public Text CapacityText;
        public LayoutGroup ElementGrid;
        public GameObject ElementPrefab;
        public Button OpenUpgradeContainerButton;
        public GameObject UpgradeContainer;
        public GameObject UpgradeContent;
        public Text UpgradeCountText;
        public Text UpgradeDescriptionText;
        public Button UpgradeButton;
        public Image UpgradeButtonBackground;
        public Image UpgradeCurrencyIcon;
        public Text UpgradeCurrencyAmountText;

        /// <summary>
        /// Built once on the first Init and reused afterwards, so its SortOrder ordering never
        /// changes.
        /// </summary>
        private List<IngredientElementView> _elementList = new List<IngredientElementView>();
        /// <summary>
        /// Guards the one-time element creation, so reopening the panel does not instantiate a
        /// second set of cells.
        /// </summary>
        private bool _inited;

        private UserData _userData { get; set; }

        public void Init()
        {
            ViewManager.ShowAnimatedBackground("Purple");
            if (!_inited)
            {
                _userData = UserService.UserData;
                _inited = true;
                _elementList = UserService.UserIngredientList.OrderBy(x => x.Ingredient.SortOrder).Select(x => CreateElementView(x)).ToList();
            }
            else
            {
                foreach (var element in _elementList)
                {
                    element.Resubscribe();
                }
            }
            // Subscribed on every Init; the capacity and upgrade texts are then filled right away
            // rather than waiting for a level change.
            AddDisposable(PropertyWeakSubscription.Subscribe(_userData, () => _userData.InventoryLevel, OnInventoryLevelChanged));
            OnInventoryLevelChanged();
            // Scrolls the list back to the top by resetting the vertical anchored position of the
            // first VerticalLayoutGroup found.
            var vlg = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
            vlg.anchoredPosition = new Vector2(vlg.anchoredPosition.x, 0);
            // The upgrade container always starts hidden and opens only through its button.
            UpgradeContainer.SetActive(false);
            RefreshLanguage();
        }

        public IngredientElementView CreateElementView(UserIngredient userIngredient)
        {
            var go = GameObject.Instantiate(ElementPrefab, ElementGrid.transform);
            IngredientElementView element = go.GetComponent<IngredientElementView>();
            element.Init(userIngredient);
            return element;
        }

        public void OnInventoryLevelChanged()
        {
            // A null NextInventoryLevel means the top level is reached, so the upgrade entry is
            // hidden.
            OpenUpgradeContainerButton.gameObject.SetActive(_userData.NextInventoryLevel != null);
            if (_userData.NextInventoryLevel != null)
            {
                // Shows the capacity gained; for example, a next Count of 150 over a current Count
                // of 100 gives +50.
                UpgradeCountText.text = "+" + (_userData.NextInventoryLevel.Count - _userData.CurrentInventoryLevel.Count);
                UpgradeDescriptionText.text = string.Format(UserService.GetUIText("IngredientPanelText4"), _userData.NextInventoryLevel.Count);
                CapacityText.text = string.Format(UserService.GetUIText("IngredientPanelText2"), UserService.GetTotalIngredientQuantity(), UserService.UserData.CurrentInventoryLevel.Count);
            }
            else
            {
                // Also collapses an open upgrade container once no further level exists.
                UpgradeContainer.SetActive(false);
                CapacityText.text = string.Format(UserService.GetUIText("IngredientPanelText3"), UserService.GetTotalIngredientQuantity(), UserService.UserData.CurrentInventoryLevel.Count);
            }
        }

        public override void Close()
        {
            // Stops every cell's quantity subscription while the panel is closed; Init
            // resubscribes them.
            foreach (var element in _elementList)
            {
                element.ClearDisposables();
            }
            ViewManager.HUDView.ToggleMenu("Kitchen", true);
            base.Close();
        }

        public void OnOpenUpgradeContainerButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.TrackStats("upgradestorage_tap", _userData.CurrentInventoryLevel.Level.ToString(), string.Empty, string.Empty);
            StartCoroutine(ShowUpgradeContainerAnimation());
        }

        private IEnumerator ShowUpgradeContainerAnimation()
        {
            var duration = 0.2f;
            UpgradeContainer.SetActive(true);
            UpgradeContent.transform.localScale = Vector3.one * 0.95f;
            // SetUpdate(true) runs the pop on unscaled time. It grows to 0.98 with an overshoot,
            // then settles at full size after the wait.
            UpgradeContent.transform.DOScale(Vector3.one * 0.98f, duration).SetEase(Ease.OutBack, 5).SetUpdate(true);
            if (_userData.NextInventoryLevel != null)
            {
                UpgradeCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + _userData.NextInventoryLevel.UpgradeCurrencyType.ToLower());
                UpgradeCurrencyIcon.SetNativeSize();
                UpgradeCurrencyAmountText.text = Converters.ShortenNumberText(_userData.NextInventoryLevel.UpgradeCurrencyAmount);
                ViewManager.UpdateBuyCurrencyText(UpgradeCurrencyAmountText, _userData.NextInventoryLevel.UpgradeCurrencyType);
                // Gem upgrades stay clickable with a purple button even when unaffordable, and the
                // click goes to CheckCanSpendCurrency. Other currencies are checked now, and the
                // button is disabled and greyed when the balance is short.
                if (_userData.NextInventoryLevel.UpgradeCurrencyType != "Gem")
                {
                    var canBuy = UserService.CanSpendCurrency(_userData.NextInventoryLevel.UpgradeCurrencyType, _userData.NextInventoryLevel.UpgradeCurrencyAmount);
                    UpgradeButton.enabled = canBuy;
                    UpgradeButtonBackground.sprite = ViewManager.UIAtlas.GetSprite(canBuy ? "button_blue_2" : "button_grey_2");
                }
                else
                {
                    UpgradeButton.enabled = true;
                    UpgradeButtonBackground.sprite = ViewManager.UIAtlas.GetSprite("button_purple_2");
                }
            }
            yield return new WaitForSecondsRealtime(duration);
            UpgradeContent.transform.DOScale(Vector3.one, duration / 2).SetEase(Ease.OutQuad).SetUpdate(true);
        }

        public void OnCloseUpgradeContainerButtonClick()
        {
            SoundManager.PlayButtonClose();
            UserService.TrackStats("upgradestorage_close", _userData.CurrentInventoryLevel.Level.ToString(), string.Empty, string.Empty);
            UpgradeContainer.SetActive(false);
        }

        public void OnUpgradeButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.TrackStats("upgradestorage_upgrade", _userData.CurrentInventoryLevel.Level.ToString(), string.Empty, string.Empty);
            // The upgrade and the container hide run only inside the callback handed to
            // CheckCanSpendCurrency.
            ViewManager.CheckCanSpendCurrency(_userData.NextInventoryLevel.UpgradeCurrencyType, _userData.NextInventoryLevel.UpgradeCurrencyAmount, () =>
            {
                UserService.UpgradeInventory();
                UpgradeContainer.SetActive(false);
            });
        }

        public override void RefreshLanguage()
        {
            // Elements refresh their own texts before the panel's base refresh.
            foreach (var element in _elementList)
            {
                element.RefreshLanguage();
            }
            base.RefreshLanguage();
        }
    }
}

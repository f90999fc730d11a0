/*
 * Shows one shop slot for buying ingredients: whether it is visible, locked, for sale or sold, and
 * what it costs. UpdateUI redraws everything from UserShopSlot and runs after Init and again after
 * a purchase. OnBuyButtonClick checks the slot, opens the confirmation panel and performs the
 * purchase in that panel's callback.
 */
using UnityEngine;
using UnityEngine.UI;
using QUARENEX.Business;

namespace QUARENEX.Views
{
    public class ShopBuyElementView : BaseElementView
    {
        public GameObject IngredientContainer;
        public Image IngredientIcon;
        public Text QuantityText;
        public Text OwnedQuantityText;
        public Image CurrencyIcon;
        public Text CurrencyAmountText;
        public Text VideoText;
        public Text FreeText;

        public GameObject SoldContainer;
        public Image SoldIngredientIcon;

        public GameObject LockedContainer;
        public Text UnlockDinerLevelText;

        public UserShopSlot UserShopSlot { get; set; }

        public void Init(UserShopSlot userShopSlot)
        {
            UserShopSlot = userShopSlot;
            UpdateUI();
        }
        
        /// <summary>
        /// Visibility comes first: an unlocked slot is shown, and a locked one only when the slot
        /// numbered one lower exists and is unlocked. For example, if slots 1 and 2 are unlocked
        /// and 3 and 4 are locked, slot 3 appears with its lock overlay and slot 4 is hidden. A
        /// null slot hides the row.
        /// </summary>
        public void UpdateUI()
        {
            if (UserShopSlot != null)
            {
                if (UserShopSlot.IsUnlocked)
                {
                    gameObject.SetActive(true);
                }
                else
                {
                    UserShopSlot previousUserShopSlot = UserService.GetUserShopSlot(UserShopSlot.Slot - 1);
                    gameObject.SetActive(previousUserShopSlot != null && previousUserShopSlot.IsUnlocked);
                }
            }
            else
            {
                gameObject.SetActive(false);
            }

            if (UserShopSlot != null)
            {
                LockedContainer.SetActive(!UserShopSlot.IsUnlocked);
                // With no ShopBuyConfig, both the for-sale and sold containers stay hidden. With
                // one, Purchased decides which of the two is shown.
                IngredientContainer.SetActive(UserShopSlot.ShopBuyConfig != null && !UserShopSlot.Purchased);
                SoldContainer.SetActive(UserShopSlot.ShopBuyConfig != null && UserShopSlot.Purchased);

                if (UserShopSlot.IsUnlocked)
                {
                    if (UserShopSlot.ShopBuyConfig != null)
                    {
                        UserIngredient userIngredient = UserService.GetUserIngredient(UserShopSlot.ShopBuyConfig.IngredientId);
                        // The ingredient icon is set on both the for-sale and sold views, so
                        // either state shows the same sprite.
                        IngredientIcon.sprite = SoldIngredientIcon.sprite = ViewManager.UIAtlas.GetSprite(userIngredient.Ingredient.Icon);
                        QuantityText.text = "x" + UserShopSlot.ShopBuyConfig.Quantity.ToString();
                        OwnedQuantityText.text = userIngredient.Quantity.ToString();

                        switch (UserShopSlot.ShopBuyConfig.UnlockType)
                        {
                            case "Coin":
                            case "Gem":
                            case "Cash":
                                VideoText.gameObject.SetActive(false);

                                // A positive price shows the currency icon, named from the
                                // lowercased type such as icon_gem, and a shortened amount. A
                                // price of zero or less shows the free label instead.
                                if (UserShopSlot.ShopBuyConfig.UnlockRequireAmount > 0)
                                {
                                    FreeText.gameObject.SetActive(false);
                                    CurrencyAmountText.gameObject.SetActive(true);
                                    CurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + UserShopSlot.ShopBuyConfig.UnlockType.ToLower());
                                    CurrencyAmountText.text = Converters.ShortenNumberText(UserShopSlot.ShopBuyConfig.UnlockRequireAmount);//Format number and show text		

                                }
                                else
                                {
                                    FreeText.gameObject.SetActive(true);
                                    CurrencyAmountText.gameObject.SetActive(false);
                                }
                                break;

                            // Video slots hide both price labels and show only the video label.
                            case "Video":
                                CurrencyAmountText.gameObject.SetActive(false);
                                FreeText.gameObject.SetActive(false);
                                VideoText.gameObject.SetActive(true);
                                break;
                        }
                    }
                }
                else
                {
                    // Locked slots show only the diner level that unlocks them, filled into the
                    // LevelText2 format.
                    UnlockDinerLevelText.text = string.Format(UserService.GetUIText("LevelText2"), UserShopSlot.ShopSlot.UnlockDinerLevel);
                }
            }
        }

        public void OnBuyButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            // Nothing happens for an empty or already bought slot. A full ingredient store opens
            // the full panel instead of the confirmation.
            if (UserShopSlot.ShopBuyConfig == null)
            {
                return;
            }

            if (UserShopSlot.Purchased)
            {
                return;
            }

            if (!UserService.CanEarnIngredient())
            {
                ViewManager.IngredientFullPanelView.Show();
                ViewManager.IngredientFullPanelView.Init();
                return;
            }

            // The purchase runs only when the confirmation panel invokes this callback.
            // ShopBuyConfig is checked again there, and UpdateUI then redraws the row from the
            // slot's state after BuyIngredient.
            ViewManager.ShopSlotPanelView.Init(UserShopSlot, () =>
            {
                if (UserShopSlot.ShopBuyConfig != null)
                {
                    UserService.BuyIngredient(UserShopSlot);
                    Ingredient ingredient = UserService.GetIngredient(UserShopSlot.ShopBuyConfig.IngredientId);
                    ViewManager.EarnPanelView.Show();
                    ViewManager.EarnPanelView.Init(ingredient, UserShopSlot.ShopBuyConfig.Quantity);
                    UpdateUI();
                }
            });
            ViewManager.ShopSlotPanelView.Show();
        }
    }
}

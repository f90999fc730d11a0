/*
 * Shows one decoration customization as a card: its icon, localized name and description, price,
 * lock overlay and "new" badge, with a highlighted background when it is the equipped item. Init
 * binds the card to a UserCustomization. Resubscribe rebuilds the texts and the weak subscriptions
 * to IsUnlocked and IsNew, so the price and badge follow later changes. The owning panel calls
 * UpdateEquippedState. A click marks the item as read, then equips it if it is unlocked or opens
 * the buy panel if it is not.
 */
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class DecorationElementView : BaseElementView
    {
        public Image EquippedBackground;
        public Image DecorationIcon;
        public Text DecorationNameText;
        public GameObject NewIcon;
        public GameObject SkillIcon;
        public Text DecorationDescriptionText;
        public GameObject CurrencyContainer;
        public Image CurrencyIcon;
        public Text CurrencyText;
        public GameObject LockedContainer;
        public Image LockedDecorationIcon;
        public Text LockedDecorationNameText;
        public Text LockedText;

        /// <summary>
        /// Written only by UpdateEquippedState. A click on an unlocked item that is already
        /// equipped only marks it read.
        /// </summary>
        private bool _equipped;
        /// <summary>
        /// The description's place and width as the card was built, kept by the first Init so a
        /// reused card restores them for an item with a BonusType.
        /// </summary>
        private Vector2? _descriptionPosition;
        private float _descriptionWidth;

        public UserCustomization UserCustomization { get; set; }

        public void Init(UserCustomization userCustomization)
        {
            UpdateScrollRect();
            UserCustomization = userCustomization;

            var rect = DecorationDescriptionText.GetComponent<RectTransform>();
            if (_descriptionPosition == null)
            {
                _descriptionPosition = rect.anchoredPosition;
                _descriptionWidth = rect.sizeDelta.x;
            }
            // An item without a BonusType hides the skill icon and widens the description to 340,
            // placing it at (10,-62), to fill the freed space.
            if (string.IsNullOrEmpty(UserCustomization.Customization.BonusType))
            {
                SkillIcon.gameObject.SetActive(false);
                rect.anchoredPosition = new Vector2(10, -62);
                rect.SetWidth(340);
            }
            else
            {
                SkillIcon.gameObject.SetActive(true);
                rect.anchoredPosition = _descriptionPosition.Value;
                rect.SetWidth(_descriptionWidth);
            }

            // The chained assignment gives the normal icon and the locked icon the same sprite.
            DecorationIcon.sprite = LockedDecorationIcon.sprite = ViewManager.GetCustomizationSprite(userCustomization.CustomizationId);
            Resubscribe();
        }

        public void Resubscribe()
        {
            // Dropping the old subscriptions first means re-binding a card does not leave handlers
            // on the customization it showed before.
            ClearDisposables();

            LockedDecorationNameText.text = DecorationNameText.text = UserService.GetOtherText("CustomizationName", UserCustomization.CustomizationId);
            DecorationDescriptionText.text = ViewManager.GetCustomizationDescription(UserCustomization);
            // Only items priced in a currency show a price and a level lock. Any other unlock type
            // hides the lock overlay.
            switch (UserCustomization.Customization.UnlockType)
            {
                case "Coin":
                case "Gem":
                case "Cash":
                    CurrencyText.text = Converters.ShortenNumberText(UserCustomization.Customization.UnlockCurrencyAmount);
                    CurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + UserCustomization.Customization.UnlockType.ToLower());
                    ViewManager.UpdateCurrencyText(CurrencyText, UserCustomization.Customization.UnlockType);
                    // The overlay shows only while the diner level is below the requirement and
                    // the item is still locked. For example, at level 5 with a requirement of 8 it
                    // is shown, but the same item already unlocked hides it.
                    LockedContainer.gameObject.SetActive((UserService.UserData.DinerLevel < UserCustomization.Customization.UnlockDinerLevel && !UserCustomization.IsUnlocked));
                    LockedText.text = string.Format(UserService.GetUIText("ReachLevelText"), UserCustomization.Customization.UnlockDinerLevel);
                    break;
                default:
                    LockedContainer.gameObject.SetActive(false);
                    break;

            }
            
            // Each subscription is followed by a direct call, so the card matches the current
            // values before any change arrives.
            AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(this.UserCustomization, () => this.UserCustomization.IsUnlocked, OnIsUnlockedChanged));
            OnIsUnlockedChanged();
            AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(this.UserCustomization, () => this.UserCustomization.IsNew, OnIsNewChanged));
            OnIsNewChanged();
        }

        public void UpdateEquippedState(int customizationId)
        {
            _equipped = UserCustomization.CustomizationId == customizationId;
            EquippedBackground.sprite = _equipped ? ViewManager.UIAtlas.GetSprite("button_brown_select") : ViewManager.UIAtlas.GetSprite("button_brown_frame");
        }

        public void OnIsUnlockedChanged()
        {
            CurrencyContainer.gameObject.SetActive(!UserCustomization.IsUnlocked);
        }

        public void OnIsNewChanged()
        {
            // The badge needs IsNew and a reached level requirement. For example, a new item
            // requiring level 8 stays unbadged at level 5.
            NewIcon.gameObject.SetActive(UserCustomization.IsNew && !(UserCustomization.Customization.UnlockDinerLevel > UserService.UserData.DinerLevel));
        }

        public void OnDecorationButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // The item is marked read before the HUD's new-customization notice is refreshed.
            UserService.ReadUserCustomization(UserCustomization);
            ViewManager.HUDView.RefreshNewCustomizationNotice();
            if (UserCustomization.IsUnlocked)
            {
                if (!_equipped)
                {
                    UserService.AssignUserCustomization(UserCustomization);
                }
            }
            else
            {
                ViewManager.BuyCustomizationPanelView.Init(UserCustomization);
                ViewManager.BuyCustomizationPanelView.Show(true);
            }
        }
    }
}

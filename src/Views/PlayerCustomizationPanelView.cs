/*
 * The player outfit screen. Init picks a part type (PlayerHead, PlayerBody or PlayerHat) and
 * shows the item equipped there; prev and next step through the type's items in Order, leaving
 * out trigger-event items not yet owned, mark each one read and preview it on the player
 * animator. An owned item can be worn; a locked one opens BuyCustomizationPanelView, whose close
 * button clears the preview through UpdateTemporaryCustomization(null). The animator and the card
 * follow every change of the three equipped ids, so a bought item shows as worn at once.
 */
using System.Collections.Generic;
using System.Linq;
using QUARENEX.Business;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    /// <summary>
    /// Init has to run before any button handler, because each of them reads _userCustomizationList
    /// at _index; its first call also caches the three player spots and loads and starts the
    /// animator, and later calls keep them. Every Init, including each tab switch, rebuilds the
    /// filtered list for the type and subscribes again to all three spots. Browsing goes through
    /// ShowCustomization, which marks the item read and previews it. A change to any spot's
    /// CustomizationId comes back through OnCustomizationIdChanged, which keeps the current preview
    /// and redraws the card.
    /// </summary>
    public class PlayerCustomizationPanelView : BasePanelView
    {
        public PlayerAnimator PlayerAnimator;
        public Text CustomizationTypeText;
        public Image CustomizationIcon;
        public Text CustomizationNameText;
        public Text CustomizationDescriptionText;
        public GameObject EquippedContainer;
        public Button EquipButton;
        public Button BuyButton;

        private bool _inited;
        private UserCustomizationSpot _playerHead;
        private UserCustomizationSpot _playerBody;
        private UserCustomizationSpot _playerHat;
        /// <summary>
        /// The spot of the type being browsed, which is always one of the three spots above.
        /// </summary>
        private UserCustomizationSpot _userCustomizationSpot;
        private List<UserCustomization> _userCustomizationList;
        /// <summary>
        /// Position of the card's item in _userCustomizationList. Prev and next wrap it so it stays
        /// within 0 to Count-1.
        /// </summary>
        private int _index;
        /// <summary>
        /// Item previewed over the equipped outfit; null shows the outfit as worn.
        /// </summary>
        private UserCustomization _temporaryCustomization;

        public void Init(string customizationType = "PlayerHead")
        {
            ViewManager.ShowAnimatedBackground("Blue", 2);
            // This drops the three spot subscriptions from the previous call before they are added
            // again below. Without it, each tab switch would add one more handler per spot.
            ClearDisposables();
            if (!_inited)
            {
                _inited = true;
                _playerHead = UserService.GetUserCustomizationSpot("PlayerHead");
                _playerBody = UserService.GetUserCustomizationSpot("PlayerBody");
                _playerHat = UserService.GetUserCustomizationSpot("PlayerHat");
                PlayerAnimator.Init("Animations/SkeletonData/Player/player_SkeletonData");
                PlayerAnimator.PlayAnimation("IdleUI", true);
            }

            _userCustomizationSpot = UserService.GetUserCustomizationSpot(customizationType);
            // Items of other types drop out. A TriggerEvent item appears only once it is unlocked,
            // while items with any other unlock type appear locked with a buy button. Sorting by
            // Order sets the sequence that prev and next step through.
            _userCustomizationList = UserService.UserCustomizationDict.Values
                .Where(x => x.Customization.CustomizationType == customizationType
                    && (x.Customization.UnlockType != "TriggerEvent" || x.IsUnlocked))
                .OrderBy(x => x.Customization.Order).ToList();
            // FindIndex gives -1 when the equipped id is not in the list, and Max turns that into
            // 0, so the card opens on the first item by Order.
            _index = Mathf.Max(0, _userCustomizationList
                .FindIndex(x => x.CustomizationId == _userCustomizationSpot.CustomizationId));

            foreach (var spot in new[] { _playerHead, _playerBody, _playerHat })
            {
                // Each lambda captures its own spot, because a foreach variable is a new variable
                // on every iteration.
                AddDisposable(PropertyWeakSubscription.Subscribe(spot, () => spot.CustomizationId, OnCustomizationIdChanged));
            }
            _temporaryCustomization = null;
            ShowCustomization();
        }

        private void ShowCustomization()
        {
            var userCustomization = _userCustomizationList[_index];
            // The item is marked read before the HUD notice refreshes, so the notice no longer
            // counts it.
            UserService.ReadUserCustomization(userCustomization);
            ViewManager.HUDView.RefreshNewCustomizationNotice();
            UpdateTemporaryCustomization(userCustomization);
            UpdateLayout();
            RefreshLanguage();
        }

        public void UpdateTemporaryCustomization(UserCustomization userCustomization)
        {
            _temporaryCustomization = userCustomization;
            // The three equipped ids are the starting point, and only the previewed type is
            // overridden. With head 3, body 5 and hat 7 equipped, previewing hat 9 gives the skin
            // (3, 5, 9), while null gives (3, 5, 7).
            var headId = _playerHead.CustomizationId;
            var bodyId = _playerBody.CustomizationId;
            var hatId = _playerHat.CustomizationId;
            if (userCustomization != null)
            {
                switch (userCustomization.Customization.CustomizationType)
                {
                    case "PlayerHead":
                        headId = userCustomization.CustomizationId;
                        break;
                    case "PlayerBody":
                        bodyId = userCustomization.CustomizationId;
                        break;
                    case "PlayerHat":
                        hatId = userCustomization.CustomizationId;
                        break;
                }
            }
            PlayerAnimator.UpdatePlayerSkin(headId, bodyId, hatId);
        }

        private void UpdateLayout()
        {
            var userCustomization = _userCustomizationList[_index];
            // Only the spot of the browsed type is compared, so an item counts as equipped only
            // within its own tab.
            var equipped = userCustomization.CustomizationId == _userCustomizationSpot.CustomizationId;
            CustomizationIcon.sprite = ViewManager.GetCustomizationSprite(userCustomization.CustomizationId);
            EquippedContainer.SetActive(equipped);
            // An owned item that is not worn shows Equip, and a locked item shows Buy.
            EquipButton.gameObject.SetActive(userCustomization.IsUnlocked && !equipped);
            BuyButton.gameObject.SetActive(!userCustomization.IsUnlocked);
        }

        public void OnCustomizationIdChanged()
        {
            // The current preview is reapplied over the new equipped ids, so a change to another
            // part shows underneath the item being previewed.
            UpdateTemporaryCustomization(_temporaryCustomization);
            UpdateLayout();
        }

        /* Event Handling */
        /// <summary>
        /// customizationType is PlayerHead, PlayerBody or PlayerHat (set on each tab's button).
        /// </summary>
        public void OnTypeButtonClick(string customizationType)
        {
            SoundManager.PlayButtonGeneral();
            Init(customizationType);
        }

        public void OnPrevButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Adding Count before subtracting keeps the value non-negative. With 4 items, index 0
            // becomes (0 + 4 - 1) % 4 = 3, which is the last item.
            _index = (_index + _userCustomizationList.Count - 1) % _userCustomizationList.Count;
            ShowCustomization();
        }

        public void OnNextButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // The index wraps from the last item to the first: with 4 items, index 3 becomes 0.
            _index = (_index + 1) % _userCustomizationList.Count;
            ShowCustomization();
        }

        public void OnEquipButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Nothing is redrawn here. The card updates through the spot subscription if this call
            // changes the spot's CustomizationId.
            UserService.AssignUserCustomization(_userCustomizationList[_index]);
        }

        public void OnBuyButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.BuyCustomizationPanelView.Init(_userCustomizationList[_index]);
            ViewManager.BuyCustomizationPanelView.Show(true);
        }

        public override void OnCloseButtonClick()
        {
            // The animated background that Init shows is hidden here, on the close button, and not
            // in Close.
            ViewManager.HideAnimatedBackground();
            base.OnCloseButtonClick();
        }

        public override void Close()
        {
            // Dropping the spot subscriptions stops a closed panel from updating its animator.
            ClearDisposables();
            base.Close();
        }

        public override void RefreshLanguage()
        {
            // Before the first Init the list is null, and only the base texts refresh.
            if (_userCustomizationList != null)
            {
                var userCustomization = _userCustomizationList[_index];
                // The label key is built from the spot's type; for example, PlayerHat gives
                // PlayerHatText.
                CustomizationTypeText.text = UserService.GetUIText(_userCustomizationSpot.CustomizationType + "Text");
                CustomizationNameText.text = UserService.GetOtherText("CustomizationName", userCustomization.CustomizationId);
                CustomizationDescriptionText.text = ViewManager.GetCustomizationDescription(userCustomization);
            }
            base.RefreshLanguage();
        }
    }
}

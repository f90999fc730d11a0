/*
 * Lists the customizations for one kitchen spot in a grid and highlights the card whose id matches
 * the spot's current CustomizationId. Card views are reused across calls. The prev and next
 * buttons re-enter Init to cycle through the kitchen spots in a fixed ring, which includes the pet
 * spot only once a pet is unlocked. The panel owns its cards, so Close and RefreshLanguage are
 * forwarded to each of them.
 */
using System.Collections.Generic;
using System.Linq;
using QUARENEX.Business;
using QUARENEX.Models;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class DecorationPanelView: BasePanelView
    {
        public Text DecorationTypeText;
        public Button InfoButton;
        public LayoutGroup ElementGrid;
        public GameObject ElementPrefab;

        /// <summary>
        /// Cards are created once and kept. When a spot has fewer items, the extra cards are only
        /// hidden.
        /// </summary>
        private List<DecorationElementView> _elementList = new List<DecorationElementView>();

        public UserCustomizationSpot UserCustomizationSpot { get; set; }

        public void Init(string customizationType)
        {
            ViewManager.ShowAnimatedBackground("Blue", 2);
            // Drops the previous spot's subscription before the new spot is bound.
            ClearDisposables();
            UserCustomizationSpot = UserService.GetUserCustomizationSpot(customizationType);
            DecorationTypeText.text = UserService.GetUIText(UserCustomizationSpot.CustomizationType + "Text");

            // Keeps items of the spot's type, leaves out TriggerEvent items unless they are
            // already unlocked, and sorts the rest by Order.
            var userCustomizationList = UserService.UserCustomizationDict.Values.ToList()
                                                                           .Where(x => x.Customization.CustomizationType == UserCustomizationSpot.CustomizationType 
                                                                               && (x.Customization.UnlockType != "TriggerEvent" || x.IsUnlocked)).OrderBy(x => x.Customization.Order)
                                                                           .ToList();

            // Example: with 8 cards and 5 items, the first 5 are re-initialized and cards 6 to 8
            // are hidden. With 10 items, all 8 cards are reused and 2 new ones are instantiated.
            for (int i = 0; i < userCustomizationList.Count; i++)
            {                
                if (i < _elementList.Count)
                {
                    _elementList[i].Init(userCustomizationList[i]);
                }
                else
                {
                    _elementList.Add(CreateElementView(userCustomizationList[i]));
                }
            }

            for (int i = 0; i < _elementList.Count; i++)
            {
                _elementList[i].gameObject.SetActive(i < userCustomizationList.Count);
            }
            
            // Resets the first child VerticalLayoutGroup to y=0, so each spot opens scrolled to
            // the top.
            RectTransform rectTransform = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 0f); 

            // Highlights the cards again whenever the spot's equipped id changes, for example
            // after a card click assigns a customization.
            AddDisposable(PropertyWeakSubscription.Subscribe(UserCustomizationSpot, () => UserCustomizationSpot.CustomizationId, OnCustomizationIdChanged));
            OnCustomizationIdChanged();
            RefreshLanguage();
        }

        /// <summary>
        /// Instantiates the prefab under ElementGrid, so the prefab must carry a
        /// DecorationElementView.
        /// </summary>
        public DecorationElementView CreateElementView(UserCustomization userCustomization)
        {
            var element = Instantiate(ElementPrefab, ElementGrid.transform);
            var elementView = element.GetComponent<DecorationElementView>();
            elementView.Init(userCustomization);
            return elementView;
        }

        public void OnCustomizationIdChanged()
        {
            // Updates every card, including hidden ones.
            foreach (DecorationElementView individualElementView in _elementList)
            {
                individualElementView.UpdateEquippedState(UserCustomizationSpot.CustomizationId);
            }
        }

        public void OnPrevButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            // The ring runs Background, Window, Decoration1 to 4, Table, then Pet if a pet is
            // unlocked, and back to Background. This handler walks it in reverse. A type that is
            // not listed leaves the panel unchanged.
            switch (UserCustomizationSpot.CustomizationType)
            {
                case "KitchenBackground":
                    if (UserService.HasUnlockedPet())
                        Init("KitchenPet");
                    else
                        Init("KitchenTable");
                    break;
                case "KitchenWindow":
                    Init("KitchenBackground");
                    break;
                case "KitchenDecoration1":
                    Init("KitchenWindow");
                    break;
                case "KitchenDecoration2":
                    Init("KitchenDecoration1");
                    break;
                case "KitchenDecoration3":
                    Init("KitchenDecoration2");
                    break;
                case "KitchenDecoration4":
                    Init("KitchenDecoration3");
                    break;
                case "KitchenTable":
                    Init("KitchenDecoration4");
                    break;
                case "KitchenPet":
                    Init("KitchenTable");
                    break;
            }
        }

        public void OnNextButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            switch (UserCustomizationSpot.CustomizationType)
            {
                case "KitchenBackground":
                    Init("KitchenWindow");
                    break;
                case "KitchenWindow":
                    Init("KitchenDecoration1");
                    break;
                case "KitchenDecoration1":
                    Init("KitchenDecoration2");
                    break;
                case "KitchenDecoration2":
                    Init("KitchenDecoration3");
                    break;
                case "KitchenDecoration3":
                    Init("KitchenDecoration4");
                    break;
                case "KitchenDecoration4":
                    Init("KitchenTable");
                    break;
                case "KitchenTable":
                    // The pet spot is reachable only after HasUnlockedPet returns true. Otherwise
                    // Table wraps around to Background.
                    if (UserService.HasUnlockedPet())
                        Init("KitchenPet");
                    else
                        Init("KitchenBackground");
                    break;
                case "KitchenPet":
                    Init("KitchenBackground");
                    break;
            }
        }

        public void OnBackButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.HideAnimatedBackground();
            Close();
        }

        public void OnInfoButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // The info panel is shown before it is given its text.
            ViewManager.InfoPanelView.Show(true);
            ViewManager.InfoPanelView.Init(UserService.GetUIText("CustomizationInfoText"));
        }

        public override void Close()
        {
            // Clears each card's subscriptions. They are rebuilt through Resubscribe the next time
            // Init binds the card.
            foreach (DecorationElementView individualElementView in _elementList)
            {
                individualElementView.ClearDisposables();
            }

            base.Close();
        }

        public override void RefreshLanguage()
        {
            foreach (DecorationElementView individualElementView in _elementList)
            {
                individualElementView.RefreshLanguage();
            }
            base.RefreshLanguage();
        }
    }
}

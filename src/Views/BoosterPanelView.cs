/*
 * Lists every store product of type Booster in Order, making the rows on the first Init and only
 * refreshing them on later calls. Each opening scrolls the list to the top and refreshes the
 * language. Close releases the rows' subscriptions, and the close button also returns the HUD to
 * the kitchen menu.
 */
using QUARENEX.Business;
using QUARENEX.Configuration;
using QUARENEX.Managers;
using Pixio;
using Stores;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class BoosterPanelView : BasePanelView
    {
        public LayoutGroup ElementGrid;
        public GameObject ElementPrefab;

        private bool _inited;
        public bool IsPurchasing { get; set; }
        List<BoosterElementView> _elementList = new List<BoosterElementView>();
        public void Init()
        {
            if (!_inited)
            {
                // IsPurchasing is reset only on the first Init.
                IsPurchasing = false;
                _inited = true;
                _elementList = UserService.StoreProductList.Where(x => x.StoreType == "Booster").OrderBy(x => x.Order).Select(x => CreateElementView(x)).ToList();
            }
            else
            {
                foreach (var boosterElement in _elementList)
                {
                    // Resubscribe clears each row's old subscriptions itself and fetches its texts
                    // again.
                    boosterElement.Resubscribe();
                }
            }
            // Puts the scroll content back at its top.
            var rt = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, 0);
            RefreshLanguage();
        }

        public BoosterElementView CreateElementView(StoreProduct storeProduct)
        {
            var obj = Instantiate(ElementPrefab, ElementGrid.transform);
            var elementView = obj.GetComponent<BoosterElementView>();
            elementView.Init(storeProduct);
            return elementView;
        }

        public override void Close()
        {
            foreach (var boosterElementView in _elementList)
            {
                boosterElementView.ClearDisposables();
            }
            base.Close();
        }

        /// <summary>
        /// Only the close button switches the HUD back; calling Close directly does not.
        /// </summary>
        public override void OnCloseButtonClick()
        {
            base.OnCloseButtonClick();
            ViewManager.HUDView.ToggleMenu("Kitchen", true);
        }

        public override void RefreshLanguage()
        {
            foreach (var boosterElement in _elementList)
            {
                boosterElement.RefreshLanguage();
            }
            base.RefreshLanguage();
        }
    }
}

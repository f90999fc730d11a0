/*
 * Hosts the store screen. The first Init builds one row per store product, splitting the product
 * list by StoreType into plain rows and bundle rows, each sorted by Order. These rows are kept for
 * later openings. Every Init, including the first, sets the title, resets the scroll position,
 * shows the Show All button, and has each row refresh its price text and choose its visibility for
 * the screen shape. Rows read and set IsPurchasing so that only one purchase runs at a time, and
 * Show All forces every row visible.
 */
using System.Linq;
using QUARENEX.Business;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class StoreProductPanelView : BasePanelView
    {
        /// <summary>
        /// Guards one-time row creation, so the rows reflect the product list as it was on the
        /// first Init.
        /// </summary>
        private bool _inited;

        public bool IsPurchasing { get; set; }

        public Text StoreTitleText;

        public LayoutGroup BundleElementGrid;
        public GameObject BundleElementPrefab;

        public LayoutGroup ElementGrid;
        public GameObject ElementPrefab;

        public Button ShowAllButton;
        
        private List<StoreProductBundleElementView> _bundleElementList = new List<StoreProductBundleElementView>();
        private List<StoreProductElementView> _elementList = new List<StoreProductElementView>();

        public void Init(string storeType = "Store")
        {
            ViewManager.OnStoreProductPanelShown();

            if (!_inited)
            {
                // IsPurchasing is reset only here, on the first Init, and not on later openings.
                IsPurchasing = false;
                _inited = true;

                // Rows are created inside Select, and ToList forces the work. Each prefab is
                // instantiated and initialized here in Order sequence, which also sets its
                // position under the grid.
                _elementList = UserService.StoreProductList
                    .Where(x => x.StoreType == "Store")
                    .OrderBy(x => x.Order)
                    .Select(x => CreateElementView(x)).ToList();

                _bundleElementList = UserService.StoreProductList
                    .Where(x => x.StoreType == "StoreBundle")
                    .OrderBy(x => x.Order)
                    .Select(x => CreateBundleElementView(x)).ToList();
            }

            StoreTitleText.text = UserService.GetUIText("StoreProductPanelText1");
            // Takes the first vertical layout among the children and sets its anchored y to 0, so
            // every opening starts from the same scroll position.
            var rectTransform = GetComponentInChildren<VerticalLayoutGroup>(true).GetComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 0);

            // Show All is offered again on each opening, because the rows below return to their
            // screen-shape visibility.
            ShowAllButton.gameObject.SetActive(true);
            foreach (var view in _elementList)
            {
                view.Resubscribe();
                view.UpdateShowState();
            }

            foreach (var view in _bundleElementList)
            {
                view.Resubscribe();
                view.UpdateShowState();
            }

            RefreshLanguage();
        }

        public StoreProductElementView CreateElementView(StoreProduct storeProduct)
        {
            var viewGameObject = Instantiate(ElementPrefab, ElementGrid.transform);
            var view = viewGameObject.GetComponent<StoreProductElementView>();
            view.Init(storeProduct);
            return view;
        }

        public StoreProductBundleElementView CreateBundleElementView(StoreProduct storeProduct)
        {
            var viewGameObject = Instantiate(BundleElementPrefab,
                BundleElementGrid.transform);
            var view = viewGameObject.GetComponent<StoreProductBundleElementView>();
            view.Init(storeProduct);
            return view;
        }
        
        public override void Close()
        {
            foreach (var view in _elementList)
            {
                view.ClearDisposables();
            }
            ViewManager.OnStoreProductPanelClosed();
            base.Close();
        }

        public void OnShowAllButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Hides its own button, since every row is now forced visible until the next Init.
            ShowAllButton.gameObject.SetActive(false);
            foreach (var view in _elementList)
            {
                view.UpdateShowState(true);
            }
            foreach (var view in _bundleElementList)
            {
                view.UpdateShowState(true);
            }
        }
        
        public override void RefreshLanguage()
        {
            foreach (var view in _elementList)
            {
                view.RefreshLanguage();
            }
            base.RefreshLanguage();
        }
    }
}

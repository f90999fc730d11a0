/*
 * Lists gem offers when the player cannot afford a gem cost. Init asks UserService for products
 * covering the shortfall and reuses cached element views. It creates new ones only when the list
 * grows and hides the surplus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using QUARENEX.Business;

namespace QUARENEX.Views
{
    public class NotEnoughGemPanelView : BasePanelView
    {
        public Text TitleText;
        public LayoutGroup ElementGrid;
        public GameObject ElementPrefab;
        private List<NotEnoughGemElementView> _elementList = new List<NotEnoughGemElementView>();

        public void Init(int gemCost)
        {
            TitleText.text = string.Format(UserService.GetUIText("NotEnoughText"), UserService.GetUIText("GemsText"));
            // The shortfall is the cost minus current gems; for example, a cost of 120 with 80
            // gems asks for offers covering 40.
            var storeProductList = UserService.GetNotEnoughGemStoreProductList("Gem", gemCost - UserService.UserData.UserGem);
            for (int i = 0; i < storeProductList.Count; i++)
            {
                if (i < _elementList.Count)
                {
                    _elementList[i].Init(storeProductList[i]);
                }
                else
                {
                    _elementList.Add(CreateElementView(storeProductList[i]));
                }
            }
            // Elements past the product count are deactivated, not destroyed; for example, 3
            // cached elements and 2 products leave the third hidden for later reuse.
            for (int i = 0; i < _elementList.Count; i++)
            {
                _elementList[i].gameObject.SetActive(i < storeProductList.Count);
            }
            RefreshLanguage();
        }

        public NotEnoughGemElementView CreateElementView(StoreProduct storeProduct)
        {
            var go = GameObject.Instantiate(ElementPrefab, ElementGrid.transform);
            NotEnoughGemElementView element = go.GetComponent<NotEnoughGemElementView>();
            element.Init(storeProduct);
            return element;
        }

        public override void RefreshLanguage()
        {
            foreach (var element in _elementList)
            {
                element.RefreshLanguage();
            }
            base.RefreshLanguage();
        }
    }
}

/*
 * Shows one card of a gacha pattern as either an ingredient card with its icon or an empty card.
 */
using DG.Tweening;
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class ShopGachaPatternView : BaseElementView
    {
        public Image Background;
        public Image IngredientIcon;

        public Ingredient Ingredient { get; set; }

        public void Init(Ingredient ingredient)
        {
            Ingredient = ingredient;
            IngredientIcon.gameObject.SetActive(Ingredient != null);
            // Init can be called again on the same card; both branches reset the background, and
            // the icon's visibility is set first, so nothing from an earlier ingredient is left
            // showing.
            if (Ingredient != null)
            {
                IngredientIcon.sprite = ViewManager.UIAtlas.GetSprite(Ingredient.Icon);
                Background.sprite = ViewManager.UIAtlas.GetSprite("shop_gacha_card_ingredient");
            }
            else
            {
                Background.sprite = ViewManager.UIAtlas.GetSprite("shop_gacha_card_empty");
            }
        }
    }
}

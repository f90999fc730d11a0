/*
 * Fills the reward line shown after a gacha result: an ingredient reward shows its rarity, icon
 * and quantity, a currency reward shows its localized name, shortened amount and currency icon,
 * and anything else hides the whole view.
 */
using UnityEngine.UI;
using QUARENEX.Business;
using QUARENEX.Services;

namespace QUARENEX.Views
{
    public class ShopGachaResultView : BaseElementView
    {
        public Text RewardTypeText;
        public Image IngredientIcon;
        public Image CurrencyIcon;
        public Text RewardAmountText;

        public void Init(GachaItemInfo gachaItemInfo)
        {
            // An ingredient takes precedence, so if an item has both an ingredient and a currency
            // type, only the ingredient is shown.
            if (gachaItemInfo != null && gachaItemInfo.Ingredient != null)
            {
                gameObject.SetActive(true);
                ViewManager.UpdateRarityText(RewardTypeText, gachaItemInfo.Ingredient.Rarity);
                IngredientIcon.sprite = ViewManager.UIAtlas.GetSprite(gachaItemInfo.Ingredient.Icon);
                IngredientIcon.gameObject.SetActive(true);
                RewardAmountText.text = "x" + gachaItemInfo.IngredientQuantity.ToString();
                CurrencyIcon.gameObject.SetActive(false);
            }
            else if (gachaItemInfo != null && !string.IsNullOrEmpty(gachaItemInfo.CurrencyType))
            {
                gameObject.SetActive(true);
                RewardTypeText.text = UserService.GetUIText(gachaItemInfo.CurrencyType + "Text");
                RewardAmountText.text
                    = Converters.ShortenNumberText(gachaItemInfo.CurrencyAmount);
                // The sprite name is built from the currency type, so a type of Gem looks up
                // icon_gem.
                CurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + gachaItemInfo.CurrencyType.ToLower());
                IngredientIcon.gameObject.SetActive(false);
                CurrencyIcon.gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

    }
}

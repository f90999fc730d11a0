/*
 * Fills one entry of the level-up list, chosen by which Init overload is called. It shows either a
 * reward with an amount, from a currency or an ingredient, or an unlock: a recipe count, an
 * ingredient, a tool or a customization. Every overload sets which of the reward and unlock
 * containers is visible, so calling any of them fully decides the entry's layout.
 * PlayFadeInAnimation reveals the entry once it has been filled.
 */
using DG.Tweening;
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class DinerLevelUpElementView: BaseElementView
    {
        public CanvasGroup ButtonBackground;
        public GameObject RewardContainer;
        public Image CurrencyIcon;
        public Image IngredientIcon;
        public Text RewardTypeText;
        public Text RewardAmountText;
        public GameObject UnlockContainer;
        public Image UnlockIcon;
        public Text UnlockText;

        public void Init(Reward reward)
        {
            RewardContainer.SetActive(true);
            UnlockContainer.SetActive(false);

            // For a reward type that is not listed, neither icon's visibility changes and only the
            // amount is written.
            switch (reward.RewardType)
            {
                case "Coin":
                case "Gem":
                case "Cash":
                case "MagicPowder":
                    RewardTypeText.color = Color.white;
                    RewardTypeText.text = UserService.GetUIText(reward.RewardType + "Text");
                    CurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + reward.RewardType.ToLower());
                    IngredientIcon.gameObject.SetActive(false);
                    CurrencyIcon.gameObject.SetActive(true);
                    break;
                case "Ingredient":
                    Ingredient ingredient = UserService.GetIngredient(reward.RewardReferenceId);
                    // For an ingredient, the type text shows its rarity through UpdateRarityText
                    // rather than a currency name.
                    ViewManager.UpdateRarityText(RewardTypeText, ingredient.Rarity);
                    IngredientIcon.sprite = ViewManager.UIAtlas.GetSprite(ingredient.Icon);
                    IngredientIcon.gameObject.SetActive(true);
                    CurrencyIcon.gameObject.SetActive(false);
                    break;
            }

            // Every reward type shows its amount shortened through Converters.ShortenNumberText.
            RewardAmountText.text = Converters.ShortenNumberText(reward.RewardAmount);
            RefreshLanguage();
        }

        public void Init(int unlockRecipeCount)
        {
            RewardContainer.SetActive(false);
            UnlockContainer.SetActive(true);
            UnlockIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_cookbook");
            // The recipe count fills the {0} placeholder of the localized "DinerLevelUpPanelText4"
            // text.
            UnlockText.text = string.Format(UserService.GetUIText("DinerLevelUpPanelText4"), unlockRecipeCount);
            RefreshLanguage();
        }

        public void Init(Ingredient unlockIngredient)
        {
            RewardContainer.SetActive(false);
            UnlockContainer.SetActive(true);
            UnlockIcon.sprite = ViewManager.UIAtlas.GetSprite(unlockIngredient.Icon);
            ViewManager.UpdateRarityText(UnlockText, unlockIngredient.Rarity);
            RefreshLanguage();
        }

        public void Init(Tool unlockTool)
        {
            RewardContainer.SetActive(false);
            UnlockContainer.SetActive(true);
            UnlockIcon.sprite = ViewManager.UIAtlas.GetSprite(unlockTool.Icon);
            UnlockText.text = UserService.GetUIText(unlockTool.ToolType + "Text");
            RefreshLanguage();
        }

        public void Init(Customization customization)
        {
            RewardContainer.SetActive(false);
            UnlockContainer.SetActive(true);
            UnlockIcon.sprite = ViewManager.GetCustomizationSprite(customization.CustomizationId);
            // All player head, body and hat parts share one label, and every other type is labeled
            // as a decoration.
            switch (customization.CustomizationType)
            {
                case "PlayerHead":
                case "PlayerBody":
                case "PlayerHat":
                    UnlockText.text = UserService.GetUIText("PlayerCustomizationText");
                    break;
                default:
                    UnlockText.text = UserService.GetUIText("DecorationText");
                    break;
            }

            RefreshLanguage();
        }

        /// <summary>
        /// Activates the object first so the tweens can play. It fades in over 0.15s and grows from
        /// 0.9 to full size over 0.3s with an OutBack overshoot of 3.
        /// </summary>
        public void PlayFadeInAnimation()
        {
            gameObject.SetActive(true);
            ButtonBackground.alpha = 0;
            ButtonBackground.transform.localScale = Vector3.one * 0.9f;
            ButtonBackground.DOFade(1, 0.15f);
            ButtonBackground.transform.DOScale(Vector3.one, 0.3f).SetEase(DG.Tweening.Ease.OutBack, 3);
        }

    }
}

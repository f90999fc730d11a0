/*
 * Fills one reward tile with either a currency icon and name or an ingredient icon with rarity
 * text, plus a shortened amount. It can also play a pop-in animation when the tile is revealed.
 */
using DG.Tweening;
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views {
  public class RewardElementView : BaseElementView {
    public CanvasGroup ButtonBackground;
    public Image CurrencyIcon;
    public Image IngredientIcon;
    public Text RewardTypeText;
    public Text RewardAmountText;

    public RewardElementView() : base() { }

    public void Init(Reward reward) {
      // A reward type outside these cases changes no icon or label, so the tile keeps what an
      // earlier Init set and only the amount is updated.
      switch (reward.RewardType) {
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
        // Ingredient rewards are labeled by rarity instead of a type name, and the ingredient is
        // looked up by the reward's reference id.
        case "Ingredient":
          var ingredient = UserService.GetIngredient(reward.RewardReferenceId);
          ViewManager.UpdateRarityText(RewardTypeText, ingredient.Rarity);
          IngredientIcon.sprite = ViewManager.UIAtlas.GetSprite(ingredient.Icon);
          IngredientIcon.gameObject.SetActive(true);
          CurrencyIcon.gameObject.SetActive(false);
          break;
      }
      RewardAmountText.text = Converters.ShortenNumberText(reward.RewardAmount);
    }

    /// <summary>
    /// The tile starts transparent at 90% scale. It fades in over 0.15 s while scaling to full size
    /// over 0.3 s with a strong overshoot ease, so it swells past full size before settling.
    /// </summary>
    public void PlayFadeInAnimation() {
      gameObject.SetActive(true);
      ButtonBackground.alpha = 0f;
      ButtonBackground.transform.localScale = Vector3.one * 0.9f;
      ButtonBackground.DOFade(1f, 0.15f);
      ButtonBackground.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack, 3f);
    }
  }
}

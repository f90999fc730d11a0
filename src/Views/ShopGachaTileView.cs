/*
 * Runs one face-down card of the shop gacha board. ResetLayout turns the card back over, clears
 * its contents and picks the card-back art for the gacha. The panel then loads an ingredient or a
 * currency bonus into it, and a tap flips it with a short two-stage scale animation before
 * reporting the reward and spending an attempt through ShopGachaPanelView. The Shown flag keeps
 * each card from being revealed twice.
 */
using DG.Tweening;
using QUARENEX.Business;
using QUARENEX.Services;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class ShopGachaTileView : BaseElementView
    {
        public GachaItemInfo BonusItem;

        public Image Background;
        public Image ItemIcon;

        public Image Block;
        private ShopGachaPanelView _parent;

        public Ingredient Ingredient { get; set; }
        public int IngredientQuantity { get; set; }

        public bool Shown { get; set; }

        /// <summary>
        /// Must run before any tap is handled, because OnItemButtonClick calls back into the panel
        /// stored here.
        /// </summary>
        public void Init()
        {
            _parent = ViewManager.ShopGachaPanelView;
        }

        public void ResetLayout(int shopGachaId)
        {
            Ingredient = null;
            IngredientQuantity = 0;
            BonusItem = null;
            Shown = false;

            ItemIcon.gameObject.SetActive(false);
            Block.transform.localScale = new Vector3(1f, 1f, 1f);
            // Face-down layout: the back (Block) is at full width and the front (Background) is
            // squashed to zero width, so the flip can shrink one and then grow the other.
            Background.transform.localScale = new Vector3(0f, 1f, 1f);

            // Only gacha ids 1 and 2 have a card back here; any other id keeps whatever Block
            // sprite was set before.
            switch (shopGachaId)
            {
                case 1:
                    Block.sprite = ViewManager.UIAtlas.GetSprite("shop_gacha_card_coin");
                    break;
                case 2:
                    Block.sprite = ViewManager.UIAtlas.GetSprite("shop_gacha_card_gem");
                    break;
            }
        }

        public void UpdateIngredientInfo(Ingredient ingredient, int quantity)
        {
            Ingredient = ingredient;
            IngredientQuantity = quantity;
            ItemIcon.gameObject.SetActive(true);
            ItemIcon.sprite = ViewManager.UIAtlas.GetSprite(Ingredient.Icon);
            ItemIcon.GetComponent<RectTransform>().SetSize(new Vector2(60f, 60f));
        }

        public void UpdateShopGachaBonus(GachaItemInfo bonusItem)
        {
            BonusItem = bonusItem;
            ItemIcon.gameObject.SetActive(true);
            ItemIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + BonusItem.CurrencyType.ToLower());
            ItemIcon.GetComponent<RectTransform>().SetSize(new Vector2(50f, 50f));
        }

        public void OnItemButtonClick()
        {
            if (!UserService.IsTutorialFinished("PatternHintDialog"))
            {
                return;
            }

            // Shown is checked first, so a card that is already revealed cannot spend another
            // attempt.
            if (!Shown && _parent.HasAttemptCountAndItem())
            {
                if (Ingredient == null && BonusItem == null)
                {
                    SoundManager.Play("SFX_card_incorrect");
                }
                else
                {
                    SoundManager.Play("SFX_card_select");
                }
                
                // The rewards are reported and the attempt is counted only after the flip
                // completes; a card holding both an ingredient and a bonus reports both.
                PlayShowAnimation(() =>
                {
                    if (Ingredient != null)
                    {
                        _parent.CheckUnlockIngredient(Ingredient, IngredientQuantity);
                    }
                    if (BonusItem != null)
                    {
                        _parent.CheckUnlockShopGachaBonus(BonusItem);
                    }
                    _parent.UpdateAttemptCount(false);
                });
            }
        }

        public void PlayShowAnimation(System.Action callback = null)
        {
            ViewManager.GameOverlayView.ShowBlocker();
            // Shown is set before the tweens start, so taps during the 0.2-second flip are
            // rejected.
            Shown = true;

            if (Ingredient != null || BonusItem != null)
            {
                Background.sprite = ViewManager.UIAtlas.GetSprite("shop_gacha_card_ingredient");
            }
            else
            {
                Background.sprite = ViewManager.UIAtlas.GetSprite("shop_gacha_card_empty");
            }

            // The back shrinks to zero width in 0.1 s, then the front grows to full width in 0.1
            // s, which gives the flip; the blocker shown above is hidden only after the callback
            // has run.
            Block.transform.DOScaleX(0f, 0.1f).OnComplete(() =>
            {
                Background.transform.DOScaleX(1f, 0.1f).OnComplete(() =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                    ViewManager.GameOverlayView.HideOverlay();
                });
            });
        }

        public void PlayHideAnimation()
        {
            Shown = true;

            Background.transform.DOScaleX(0f, 0.1f).OnComplete(() =>
            {
                Block.transform.DOScaleX(1f, 0.1f);
            });
        }
    }
}

/*
 * Draws one tile of the level challenge. The tile shows either what the challenge asks for (a
 * required rating, tag and tool icons, a recipe icon) or, once done, the finished dish with its
 * stars and shiny frame. Init stores the UserChefChallengeRecipe and calls Resubscribe, which
 * watches its Completed property so the tile redraws through UpdateLayout whenever completion
 * changes. The panel calls PlayCompleteAnimation for freshly completed tiles, which briefly draws
 * the unfinished state and then pops the tile into the finished one. Taps open a recipe detail
 * panel, chosen by whether the record has a RecipeId.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using QUARENEX.Business;
using QUARENEX.Framework;
using Pixio;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class ChefChallengeElementView : BaseElementView
    {
        public GameObject CompleteBackground;
        public GameObject NotCompleteBackground;
        public GameObject ShinyFrame;

        public Text TopText;
        public Text TopRatingText;

        public Image RecipeDish;
        public Image RecipeIcon;
        public Image AnyIcon;

        public GameObject OneTagContainer;
        public Image OneTagIcon;

        public GameObject TwoTagContainer;
        public Image TwoTagIcon1;
        public Image TwoTagIcon2;

        public UIAnimator ShinyEffect;

        public List<Image> RatingStarList;

        /// <summary>
        /// The challenge record this tile shows; it must be set before Resubscribe or UpdateLayout
        /// run.
        /// </summary>
        public UserChefChallengeRecipe UserChefChallengeRecipe { get; set; }
        /// <summary>
        /// Filled from RecipeId by UpdateLayout in the completed state and for SpecificDish or
        /// RandomOwnedDish, then passed to the recipe detail panel on tap.
        /// </summary>
        public UserRecipe UserRecipe { get; set; }

        public void Init(UserChefChallengeRecipe userChefChallengeRecipe)
        {
            UserChefChallengeRecipe = userChefChallengeRecipe;
            Resubscribe();
            RefreshLanguage();
        }

        /// <summary>
        /// The panel also calls this on each later Init, because the panel's Close clears the
        /// subscriptions added here.
        /// </summary>
        public void Resubscribe()
        {
            // Tiles whose record has no ChefChallengeRecipe stay hidden.
            gameObject.SetActive(UserChefChallengeRecipe.ChefChallengeRecipe != null);
            // Resets any scale left over from CompleteAnimation.
            gameObject.transform.localScale = Vector3.one;

            // The weak subscription is kept with AddDisposable, so ClearDisposables drops it; the
            // direct call that follows draws the current state without waiting for a change.
            AddDisposable(PropertyWeakSubscription.Subscribe<UserChefChallengeRecipe, bool>(UserChefChallengeRecipe, () => UserChefChallengeRecipe.Completed, OnCompletedChanged));
            OnCompletedChanged();
        }

        public void PlayCompleteAnimation()
        {
            StartCoroutine(CompleteAnimation());
        }

        /// <summary>
        /// Timeline: the unfinished look holds for 0.5 s, the tile shrinks to 0.8 over 0.3 s, and
        /// at about 0.81 s the sound, the finished layout and an overshooting return to full size
        /// follow, ending near 1.11 s.
        /// </summary>
        private IEnumerator CompleteAnimation()
        {
            // Forces the unfinished look even though Completed is already true, so the change can
            // be seen.
            UpdateLayout(true);

            yield return new WaitForSecondsRealtime(0.5f);

            gameObject.transform.DOScale(0.8f, 0.3f).SetEase(Ease.OutQuad);

            // Waiting 0.31 s lets the 0.3 s shrink end before the content swaps.
            yield return new WaitForSecondsRealtime(0.31f);

            SoundManager.Play("SFX_level_board_item");

            UpdateLayout();

            // OutBack with overshoot 7 bounces the tile well past full size before it settles.
            gameObject.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack, 7);

            yield break;
        }

        /// <summary>
        /// With forceInitState the completed branch is skipped and the requirement branch draws
        /// instead, as long as a ChefChallengeRecipe exists.
        /// </summary>
        private void UpdateLayout(bool forceInitState = false)
        {
            if (forceInitState)
            {
                CompleteBackground.SetActive(false);
                NotCompleteBackground.SetActive(true);
            }
            else
            {
                CompleteBackground.SetActive(UserChefChallengeRecipe.Completed);
                NotCompleteBackground.SetActive(!UserChefChallengeRecipe.Completed);
            }

            if (!forceInitState && UserChefChallengeRecipe.Completed)
            {
                // The finished tile shows the player's own recipe for RecipeId, with that recipe's
                // current rating as stars rather than the required rating.
                UserRecipe = UserService.GetUserRecipe(UserChefChallengeRecipe.RecipeId);

                TopText.text = string.Empty;
                TopRatingText.gameObject.SetActive(false);
                AnyIcon.gameObject.SetActive(false);
                OneTagContainer.SetActive(false);
                TwoTagContainer.SetActive(false);

                RecipeIcon.gameObject.SetActive(true);
                RecipeIcon.sprite = ViewManager.GetRecipeSprite(UserRecipe.Recipe.Icon);
                RecipeIcon.SetNativeSize();

                // The frame and the effect both follow the record's Shiny flag.
                ShinyFrame.SetActive(UserChefChallengeRecipe.Shiny);
                ShinyEffect.gameObject.SetActive(UserChefChallengeRecipe.Shiny);

                ViewManager.UpdateRecipeIconPosition(RecipeIcon);
                ViewManager.UpdateStarList(UserRecipe.Rating, RatingStarList);
            }
            else if (UserChefChallengeRecipe.ChefChallengeRecipe != null)
            {
                // Every optional widget is hidden first, so each case below turns on only its own
                // parts; a type not listed leaves just the background.
                TopText.text = string.Empty;
                TopRatingText.gameObject.SetActive(false);
                AnyIcon.gameObject.SetActive(false);
                OneTagContainer.SetActive(false);
                TwoTagContainer.SetActive(false);

                RecipeIcon.gameObject.SetActive(false);
                ShinyFrame.SetActive(false);
                ShinyEffect.gameObject.SetActive(false);

                switch (UserChefChallengeRecipe.ChefChallengeRecipe.ChefChallengeType)
                {
                    case "NewDish":
                        {
                            TopText.text = UserService.GetUIText("NewDishText");
                            var tag = UserService.GetTag(UserChefChallengeRecipe.ChefChallengeRecipe.ReferenceId);
                            var tool = UserService.GetTool(UserChefChallengeRecipe.ChefChallengeRecipe.ToolType, 1);

                            // Having both a tag and a tool gives the two-icon layout; with only
                            // one of them, that one goes in the single-icon slot.
                            if (tag != null && tool != null)
                            {
                                TwoTagContainer.SetActive(true);
                                TwoTagIcon1.sprite = ViewManager.UIAtlas.GetSprite(tag.Icon);
                                TwoTagIcon2.sprite = ViewManager.UIAtlas.GetSprite(tool.Icon);
                            }
                            else
                            {
                                OneTagContainer.SetActive(true);
                                if (tag != null)
                                {
                                    OneTagIcon.sprite = ViewManager.UIAtlas.GetSprite(tag.Icon);
                                }
                                else
                                {
                                    OneTagIcon.sprite = ViewManager.UIAtlas.GetSprite(tool.Icon);
                                }
                            }
                        }
                        break;
                    case "Dish":
                        {
                            TopRatingText.gameObject.SetActive(true);
                            // A required rating of 0 is shown as 1; any other value is shown as
                            // is, so 3 shows 3.
                            if (UserChefChallengeRecipe.ChefChallengeRecipe.Rating == 0)
                            {
                                TopRatingText.text = "1";
                            }
                            else
                            {
                                TopRatingText.text = UserChefChallengeRecipe.ChefChallengeRecipe.Rating.ToString();
                            }

                            var tag = UserService.GetTag(UserChefChallengeRecipe.ChefChallengeRecipe.ReferenceId);
                            var tool = UserService.GetTool(UserChefChallengeRecipe.ChefChallengeRecipe.ToolType, 1);

                            if (tag != null && tool != null)
                            {
                                TwoTagContainer.SetActive(true);
                                TwoTagIcon1.sprite = ViewManager.UIAtlas.GetSprite(tag.Icon);
                                TwoTagIcon2.sprite = ViewManager.UIAtlas.GetSprite(tool.Icon);
                            }
                            else
                            {
                                OneTagContainer.SetActive(true);
                                if (tag != null)
                                {
                                    OneTagIcon.sprite = ViewManager.UIAtlas.GetSprite(tag.Icon);
                                }
                                else
                                {
                                    OneTagIcon.sprite = ViewManager.UIAtlas.GetSprite(tool.Icon);
                                }
                            }
                        }
                        break;
                    // Shiny challenges show a fixed shiny icon with the localized text and no
                    // rating.
                    case "ShinyDish":
                        {
                            TopText.text = UserService.GetUIText("ShinyDishText");
                            AnyIcon.sprite = ViewManager.UIAtlas.GetSprite("challenge_icon_shiny");
                            AnyIcon.SetNativeSize();
                            AnyIcon.gameObject.SetActive(true);
                        }
                        break;
                    // Magic powder challenges show the rating and a fixed powder icon, with no tag
                    // or tool lookup.
                    case "MagicPowderDish":
                        {
                            TopRatingText.gameObject.SetActive(true);
                            if (UserChefChallengeRecipe.ChefChallengeRecipe.Rating == 0)
                            {
                                TopRatingText.text = "1";
                            }
                            else
                            {
                                TopRatingText.text = UserChefChallengeRecipe.ChefChallengeRecipe.Rating.ToString();
                            }

                            OneTagContainer.SetActive(true);
                            OneTagIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_magicpowder");
                        }
                        break;
                    // Both types point at one recipe, so its icon is shown instead of tag icons.
                    case "SpecificDish":
                    case "RandomOwnedDish":
                        {
                            UserRecipe = UserService.GetUserRecipe(UserChefChallengeRecipe.RecipeId);

                            TopRatingText.gameObject.SetActive(true);
                            if (UserChefChallengeRecipe.ChefChallengeRecipe.Rating == 0)
                            {
                                TopRatingText.text = "1";
                            }
                            else
                            {
                                TopRatingText.text = UserChefChallengeRecipe.ChefChallengeRecipe.Rating.ToString();
                            }

                            RecipeIcon.sprite = ViewManager.GetRecipeSprite(UserRecipe.Recipe.Icon);
                            RecipeIcon.SetNativeSize();
                            RecipeIcon.gameObject.SetActive(true);

                            ViewManager.UpdateRecipeIconPosition(RecipeIcon);
                        }
                        break;
                }
            }
        }

        public void OnCompletedChanged()
        {
            UpdateLayout();
        }

        public void OnRecipeButtonClick()
        {
            // Taps do nothing once the whole challenge can be completed, while the panel's finish
            // sequence is in charge.
            if (UserService.CanCompleteChefChallenge()) return;

            SoundManager.PlayButtonGeneral();

            // A record tied to a recipe opens the normal recipe detail with this tile's
            // UserRecipe; otherwise the challenge requirement detail opens.
            if (UserChefChallengeRecipe.RecipeId > 0)
            {
                ViewManager.RecipeDetailPanelView.Show(true);
                ViewManager.RecipeDetailPanelView.Init(UserRecipe, false, UserChefChallengeRecipe);
            }
            else
            {
                ViewManager.ChefChallengeRecipeDetailPanelView.Show(true);
                ViewManager.ChefChallengeRecipeDetailPanelView.Init(UserChefChallengeRecipe);
            }
        }

    }
}

/*
 * Shows the results of a recipe draw one dish at a time, each with a scripted reveal. Init stores
 * the list, calls ServeUserRecipe for every non-challenge entry, then calls CheckUpdateNextRecipe.
 * That method fills the widgets for the next entry, starts the RewardAnimation coroutine and
 * advances the index. The coroutine stages the reveal: table runner, plate, stars, banners, then
 * an animated fill of the rating or gem progress bar. UpdateProgress then sets the bar to its
 * final value. The skip button stops the coroutine and jumps every widget to its end state, and
 * confirm or serve either moves to the next dish or leaves the panel.
 */
using DG.Tweening;
using QUARENEX.Business;
using QUARENEX.Services;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    /// <summary>
    /// Works on the shown entry through a shared cursor, so CheckUpdateNextRecipe must run before
    /// RewardAnimation, UpdateProgress or the skip handler read _gachaRecipeData.
    /// </summary>
    public class GachaRecipeResultPanelView : BasePanelView
    {
        #region Variables

        /// <summary>
        /// Drawn dishes in reveal order, kept until the panel closes so the exit path can check for
        /// challenge entries.
        /// </summary>
        private List<GachaRecipeData> _gachaRecipeDataList;

        /// <summary>
        /// Entry currently on screen; the coroutine, UpdateProgress and the skip handler all read
        /// from it.
        /// </summary>
        private GachaRecipeData _gachaRecipeData;

        public Image RotateBg;
        public Image TopBanner;
        public Text TitleText;
        public Text ChallengeTitleText;
        public Text FVGainText;
        public CanvasGroup TopChefChallengeContainer;
        public Text ChefChallengeProgressText;

        public Image RecipeBackground;
        public Image RecipeBanner;
        public GameObject ShinyFrame;
        public GameObject RecipeContainer;
        public Image RecipeDish;
        public Image RecipeFlag;
        public Image RecipeIcon;
        public UIAnimator UIAnimator;
        public List<Image> RatingStarList;
        public Text ShinyDishText;
        public Text RecipeNameText;

        public CanvasGroup InfoCanvasGroup;

        public GameObject FVProgressContainer;
        public Image FVProgress;
        public Text FVProgressText;
        public GameObject GemProgressContainer;
        public Image GemProgress;
        public Text GemProgressText;

        public GameObject MagicPowderEffectContainer;
        public Image MagicPowderEffectIcon;
        public Text MagicPowderEffectText;

        public Image EffectIcon;

        public Button ConfirmButton;
        public Text ConfirmButtonText;

        public Button ServeButton;
        public Text ServeCoinText;

        public CanvasGroup RemainDishCountBubble;
        public Text RemainDishCountText;

        public Button SkipAnimationButton;

        /// <summary>
        /// Index of the next entry to show. It is already one past the shown entry while that entry
        /// animates, which the remaining-dish count depends on.
        /// </summary>
        private int _currentIndex;
        /// <summary>
        /// Only the two most recently started tweens are kept here, each replacing the previous
        /// handle, so skipping can kill at most these two.
        /// </summary>
        private Tweener _currentTweener;
        private Tweener _currentTweener2;
        #endregion

        #region Init Method
        /// <summary>
        /// Resets the panel for a new draw. The list must be non-null; an empty list shows no dish,
        /// because CheckUpdateNextRecipe returns false straight away.
        /// </summary>
        public void Init(List<GachaRecipeData> gachaRecipeDataList)
        {
            ClearDisposables();
            ViewManager.ShowAnimatedBackground("Yellow", 5);

            _gachaRecipeDataList = gachaRecipeDataList;
            _currentIndex = 0;

            // Non-challenge dishes are passed to ServeUserRecipe here, up front, for the whole
            // list before any reveal. Challenge dishes are left out.
            foreach (var gachaRecipe in _gachaRecipeDataList)
            {
                if (gachaRecipe.UserChefChallengeRecipe == null)
                {
                    UserService.ServeUserRecipe(gachaRecipe.UserRecipe, gachaRecipe.IsShiny);
                }
            }

            // Shows the first entry and starts its reveal, so Init alone is enough to begin the
            // sequence.
            CheckUpdateNextRecipe();
            RefreshLanguage();
        }

        /// <summary>
        /// Returns true when another entry was loaded and its reveal started, and false when the
        /// list is used up, which the confirm handler treats as the end of the draw.
        /// </summary>
        public bool CheckUpdateNextRecipe()
        {
            // Everything below fills widgets with the starting state of the reveal, such as the
            // old rating and old progress, because RewardAnimation animates from these values.
            if (_currentIndex < _gachaRecipeDataList.Count)
            {
                _gachaRecipeData = _gachaRecipeDataList[_currentIndex];

                if (_gachaRecipeData.IsShiny)
                {
                    UIAnimator.Init("Animations/SkeletonData/UI/gacha_shiny_recipe_result_SkeletonData");
                }
                else
                {
                    UIAnimator.Init("Animations/SkeletonData/UI/gacha_recipe_result_SkeletonData");
                }

                if (_gachaRecipeData.UserChefChallengeRecipe != null)
                {
                    TopBanner.sprite = ViewManager.UIAtlas.GetSprite("cook_banner_top_challenge");

                    var currentProgress = _gachaRecipeData.ChefChallengeRecipeProgress;
                    // The total counts only challenge entries that have a ChefChallengeRecipe, so
                    // a list of 7 with 5 such entries and progress 2 reads "2/5".
                    var total = UserService.UserChefChallengeRecipeList.Count(x => x.ChefChallengeRecipe != null);
                    ChefChallengeProgressText.text = currentProgress.ToString() + "/" + total.ToString();
                }
                else
                {
                    TopBanner.sprite = ViewManager.UIAtlas.GetSprite("cook_banner_top_1");
                }

                RecipeNameText.text = UserService.GetRecipeText("Name", _gachaRecipeData.UserRecipe.RecipeId);
                // First throws if the recipe has no tag whose TagType is "Region".
                RecipeFlag.sprite = ViewManager.UIAtlas.GetSprite(_gachaRecipeData.UserRecipe.TagList.First(x => x.TagType == "Region").Icon);
                RecipeIcon.sprite = ViewManager.GetRecipeSprite(_gachaRecipeData.UserRecipe.Recipe.Icon);
                RecipeIcon.SetNativeSize();
                ViewManager.UpdateRecipeIconPosition(RecipeIcon);

                ShinyDishText.gameObject.SetActive(_gachaRecipeData.IsShiny);
                ShinyFrame.SetActive(_gachaRecipeData.IsShiny);

                var userRecipe = _gachaRecipeData.UserRecipe;
                // Stars start at FromRating; the reveal or skip later raises them to ToRating.
                ViewManager.UpdateStarList(_gachaRecipeData.FromRating, RatingStarList, false);
                string text;

                // A rating change shows the rating bar with the old fraction. For example,
                // FromNumerator 3 and FromDenominator 10 read "3/10" and fill 0.3.
                if (_gachaRecipeData.FromRating != _gachaRecipeData.ToRating)
                {
                    text = UserService.GetUIText("GachaRecipeResultPanelText2");
                    ChallengeTitleText.text = text;
                    TitleText.text = text;
                    FVGainText.text = string.Format(UserService.GetUIText("FVGainText"), _gachaRecipeData.ToFV - _gachaRecipeData.FromFV);

                    FVProgressContainer.SetActive(true);
                    GemProgressContainer.SetActive(false);
                    FVProgressText.text = _gachaRecipeData.FromNumerator.ToString() + "/" + _gachaRecipeData.FromDenominator.ToString();
                    FVProgress.fillAmount = (float)_gachaRecipeData.FromNumerator / (float)_gachaRecipeData.FromDenominator;
                }
                else if (userRecipe.NextRecipeRating == null)
                {
                    text = UserService.GetUIText("GachaRecipeResultPanelText3");
                    ChallengeTitleText.text = text;
                    TitleText.text = text;
                    FVGainText.text = string.Empty;

                    FVProgressContainer.SetActive(false);
                    GemProgressContainer.SetActive(true);

                    // The bar starts one step below the current GemStep. A GemStep of 0 is shown
                    // as one step short of full, so with RequireGemStep 5 it starts at "4/5"
                    // (0.8), the state just before wrapping.
                    if (userRecipe.GemStep == 0)
                    {
                        GemProgressText.text = (userRecipe.Recipe.RequireGemStep - 1).ToString() + "/" + userRecipe.Recipe.RequireGemStep.ToString();
                        GemProgress.fillAmount = (float)(userRecipe.Recipe.RequireGemStep - 1) / (float)userRecipe.Recipe.RequireGemStep;
                    }
                    else
                    {
                        // For example, GemStep 3 of 5 starts at "2/5" (0.4) and later animates to
                        // "3/5".
                        GemProgressText.text = (userRecipe.GemStep - 1).ToString() + "/" + userRecipe.Recipe.RequireGemStep.ToString();
                        GemProgress.fillAmount = (float)(userRecipe.GemStep - 1) / (float)userRecipe.Recipe.RequireGemStep;
                    }
                }
                else
                {
                    text = UserService.GetUIText("GachaRecipeResultPanelText2");
                    ChallengeTitleText.text = text;
                    TitleText.text = text;
                    FVGainText.text = string.Format(UserService.GetUIText("FVGainText"), _gachaRecipeData.ToFV - _gachaRecipeData.FromFV);

                    FVProgressContainer.SetActive(true);
                    GemProgressContainer.SetActive(false);
                    FVProgressText.text = _gachaRecipeData.FromNumerator.ToString() + "/" + _gachaRecipeData.FromDenominator.ToString();
                    FVProgress.fillAmount = (float)_gachaRecipeData.FromNumerator / (float)_gachaRecipeData.FromDenominator;
                }

                // A new dish replaces whichever title the rating branches chose.
                if (_gachaRecipeData.IsNew)
                {
                    text = UserService.GetUIText("GachaRecipeResultPanelText1");
                    ChallengeTitleText.text = text;
                    TitleText.text = text;
                }

                // Three effect types fill the text. Any other type leaves the container visible
                // with the icon and whatever text it held before.
                if (_gachaRecipeData.MagicPowderEffect != null)
                {
                    MagicPowderEffectContainer.SetActive(true);
                    MagicPowderEffectIcon.sprite = ViewManager.UIAtlas.GetSprite(_gachaRecipeData.MagicPowderEffect.Icon);

                    switch (_gachaRecipeData.MagicPowderEffect.EffectType)
                    {
                        case "FVBuff":
                            text = UserService.GetUIText("MagicPowderAddFVText");
                            // Amount is scaled by 100 for display, so 0.25 replaces [AMOUNT] with
                            // "25".
                            text = text.Replace("[AMOUNT]", (_gachaRecipeData.MagicPowderEffect.Amount * 100).ToString());
                            MagicPowderEffectText.text = text;
                            break;
                        case "RefundIngredient":
                            text = UserService.GetUIText("MagicPowderRefundIngredientText");
                            text = text.Replace("[INGREDIENT_NAME]", UserService.GetOtherText("IngredientName", _gachaRecipeData.RefundIngredientId));
                            MagicPowderEffectText.text = text;
                            break;
                        case "ShinyDish":
                            MagicPowderEffectText.text = UserService.GetUIText("MagicPowderShinyDishText");
                            break;
                    }
                }
                else
                {
                    MagicPowderEffectContainer.SetActive(false);
                }

                // StartCoroutine runs RewardAnimation up to its first yield right away. The index
                // is then advanced after that, well before the coroutine reaches its
                // remaining-count step.
                this.StartCoroutine(RewardAnimation());

                // After this, _currentIndex points past the shown entry. With 3 dishes and the
                // first showing, it is 1.
                _currentIndex++;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets the bar to the entry's end state. Both the animated fills and the skip handler call
        /// it, so the final display is the same either way.
        /// </summary>
        public void UpdateProgress(UserRecipe userRecipe)
        {
            // When EarnGemStep is set, the gem bar replaces the rating bar and shows the recipe's
            // current GemStep. For example, 3 of 5 reads "3/5" and fills 0.6.
            if (_gachaRecipeData.EarnGemStep)
            {
                FVProgressContainer.SetActive(false);
                GemProgressContainer.SetActive(true);
                GemProgressText.text = userRecipe.GemStep.ToString() + "/" + userRecipe.Recipe.RequireGemStep.ToString();
                GemProgress.fillAmount = (float)userRecipe.GemStep / (float)userRecipe.Recipe.RequireGemStep;
            }
            else
            {
                FVProgressContainer.SetActive(true);
                GemProgressContainer.SetActive(false);
                // Otherwise the rating bar shows the post-draw fraction from ToNumerator and
                // ToDenominator.
                FVProgressText.text = _gachaRecipeData.ToNumerator.ToString() + "/" + _gachaRecipeData.ToDenominator.ToString();
                FVProgress.fillAmount = (float)_gachaRecipeData.ToNumerator / (float)_gachaRecipeData.ToDenominator;
            }

        }

        /// <summary>
        /// Timed reveal for _gachaRecipeData. It first hides or offsets every animated widget, then
        /// brings them in one after another with waits. The waits are sized to the tweens they
        /// follow, so changing a tween duration without changing the wait after it shifts
        /// everything that comes later.
        /// </summary>
        private IEnumerator RewardAnimation()
        {
            // The initial state must be restored on every run, because the previous dish left
            // these widgets visible and moved.
            RotateBg.color = new Color(1f, 1f, 1f, 0f);
            TopBanner.color = new Color(1f, 1f, 1f, 0f);

            RectTransform topBannerRect = TopBanner.GetComponent<RectTransform>();
            topBannerRect.SetWidth(200f);
            TitleText.gameObject.SetActive(false);
            ChallengeTitleText.gameObject.SetActive(false);
            TopChefChallengeContainer.alpha = 0f;
            FVGainText.gameObject.SetActive(false);

            RectTransform backgroundRect = RecipeBackground.GetComponent<RectTransform>();
            // The table background starts off to the right at x 890, then slides to 290 and on to
            // -10.
            backgroundRect.anchoredPosition = new Vector2(890f, backgroundRect.anchoredPosition.y);
            RecipeContainer.SetActive(false);
            UIAnimator.PlayAnimation("None");
            foreach (var star in RatingStarList)
            {
                star.color = new Color(1f, 1f, 1f, 0f);
            }

            var recipeBannerCanvasGroup = RecipeBanner.GetComponent<CanvasGroup>();
            recipeBannerCanvasGroup.alpha = 0f;

            InfoCanvasGroup.alpha = 0f;

            EffectIcon.GetComponent<RectTransform>().anchoredPosition = new Vector2(125f, -221f);
            EffectIcon.color = new Color(1f, 1f, 1f, 0f);

            RemainDishCountBubble.alpha = 0f;

            ConfirmButton.gameObject.SetActive(false);
            ServeButton.gameObject.SetActive(false);

            // The skip button is only shown after this first pause and is hidden again at the end,
            // so skipping is possible only mid-reveal.
            yield return new WaitForSeconds(0.8f);
            SkipAnimationButton.gameObject.SetActive(true);

            SoundManager.Play("SFX_gacha_table_runner");
            // Two linear legs, with the second started just after the first's 0.3s ends so they
            // don't fight over the same property.
            _currentTweener = backgroundRect.DOAnchorPosX(290f, 0.3f).SetEase(Ease.Linear);
            yield return new WaitForSeconds(0.31f);
            _currentTweener = backgroundRect.DOAnchorPosX(-10f, 0.6f).SetEase(Ease.Linear);

            // Spine-style animation: TransitionIn plays once and then Loop repeats.
            yield return new WaitForSeconds(1.5f);
            UIAnimator.StopAnimation();
            UIAnimator.PlayAnimation("TransitionIn");
            UIAnimator.AppendAnimation("Loop", true);

            yield return new WaitForSeconds(0.45f);
            SoundManager.Play("SFX_gacha_plate");

            yield return new WaitForSeconds(0.55f);
            _currentTweener = RotateBg.DOColor(new Color(1f, 1f, 1f, 0.7f), 0.2f);
            RecipeContainer.SetActive(true);

            yield return new WaitForSeconds(0.2f);
            SoundManager.Play("SFX_gacha_star");

            // Each star pops in turn: a fade-in, a scale to 1.8, then back to 1 from the
            // completion callback, with 0.15s between stars.
            foreach (var ratingStar in RatingStarList)
            {
                ratingStar.transform.localScale = Vector3.one * 1.2f;
                _currentTweener = ratingStar.DOColor(new Color(1f, 1f, 1f, 1f), 0.1f);
                // The inner tween is written back to _currentTweener2 so a skip can still reach
                // the shrink-back step.
                _currentTweener2 = ratingStar.transform.DOScale(1.8f, 0.15f).OnComplete(() =>
                {
                    _currentTweener2 = ratingStar.transform.DOScale(1f, 0.2f);
                });

                yield return new WaitForSeconds(0.15f);
            }

            yield return new WaitForSeconds(1f);

            // The top banner drops in from y 315 to 345 while fading in, then widens from its
            // reset width of 200 to 574.
            _currentTweener = TopBanner.DOColor(new Color(1f, 1f, 1f, 1f), 0.2f);
            topBannerRect.anchoredPosition = new Vector2(0f, 315f);
            _currentTweener2 = topBannerRect.DOAnchorPosY(345f, 0.2f);

            SoundManager.Play("SFX_gacha_top_banner");
            yield return new WaitForSeconds(0.2f);
            // OutBack with overshoot 1.5 briefly widens the banner past 574 before it settles.
            _currentTweener = topBannerRect.DOSizeDelta(new Vector2(574f, 128f), 0.6f).SetEase(Ease.OutBack, 1.5f);

            yield return new WaitForSeconds(0.6f);
            // Challenge dishes show the challenge title and progress counter. Other dishes show
            // the normal title and the rating gain text.
            if (_gachaRecipeData.UserChefChallengeRecipe != null)
            {
                ChallengeTitleText.gameObject.SetActive(true);
                _currentTweener = TopChefChallengeContainer.DOFade(1, 0.2f);
            }
            else
            {
                TitleText.gameObject.SetActive(true);
            }
            // The gain text is only shown for non-challenge dishes.
            FVGainText.gameObject.SetActive(_gachaRecipeData.UserChefChallengeRecipe == null);

            yield return new WaitForSeconds(0.5f);
            RectTransform recipeBannerRect = RecipeBanner.GetComponent<RectTransform>();
            // From(true) treats -20 as an offset from the current position, so the banner slides
            // in from 20 units left of where it sits and ends at its set position.
            _currentTweener = recipeBannerRect.DOAnchorPosX(-20f, 0.4f).From(true).SetEase(Ease.OutBack, 1f);
            _currentTweener2 = recipeBannerCanvasGroup.DOFade(1f, 0.3f);

            SoundManager.Play("SFX_gacha_recipe");
            yield return new WaitForSeconds(1);
            RectTransform infoRect = InfoCanvasGroup.GetComponent<RectTransform>();

            // The info block sits lower when the powder effect row is present; the skip handler
            // repeats these same positions.
            if (_gachaRecipeData.MagicPowderEffect != null)
            {
                infoRect.anchoredPosition = new Vector2(0f, -210f);
            }
            else
            {
                infoRect.anchoredPosition = new Vector2(0f, -188f);
            }

            // The same relative slide-in as the recipe banner, now for the progress info block.
            _currentTweener = infoRect.DOAnchorPosX(-20f, 0.4f).From(true).SetEase(Ease.OutBack, 1f);
            _currentTweener2 = InfoCanvasGroup.DOFade(1f, 0.3f);
            SoundManager.Play("SFX_gacha_ticker");
            yield return new WaitForSeconds(0.85f);

            var userRecipe = _gachaRecipeData.UserRecipe;
            // The branches mirror those in CheckUpdateNextRecipe: rating change, gem progress at
            // top rating, or rating progress with no rating change.
            if (_gachaRecipeData.FromRating != _gachaRecipeData.ToRating)
            {
                // temp is captured by the DOTween getter, and the setter only updates the label,
                // so the getter-side value of temp stays unchanged during the tween.
                int temp = _gachaRecipeData.FromNumerator;
                // The first leg's length is the share of gained FV needed to fill the old bar. For
                // example, FromNumerator 6, FromDenominator 10 and a gain of 8 give 4/8 = 0.5s,
                // leaving 0.5s for the second leg, about one second in all.
                float beforeLevelUpPeriod = (float)(_gachaRecipeData.FromDenominator - _gachaRecipeData.FromNumerator) / (float)(_gachaRecipeData.ToFV - _gachaRecipeData.FromFV);
                float afterLevelUpPeriod = 1f - beforeLevelUpPeriod;
                // The fill is 0.01s shorter than the counter, so the bar reaches full before the
                // counter's completion callback resets or replaces it.
                _currentTweener = FVProgress.DOFillAmount(1f, beforeLevelUpPeriod - 0.01f).SetEase(Ease.Linear);

                // Reaching rating 5 uses one leg only: the counter runs to FromDenominator with
                // ToDenominator as the label's total, and then UpdateProgress sets the final
                // state.
                if (_gachaRecipeData.ToRating == 5)
                {
                    _currentTweener2 = DOTween.To(() => temp,
                        (x) =>
                        {
                            FVProgressText.text = x.ToString() + "/" + _gachaRecipeData.ToDenominator.ToString();
                            SoundManager.Play("SFX_exp_ticker");
                        },
                        _gachaRecipeData.FromDenominator, beforeLevelUpPeriod).SetEase(Ease.Linear).OnComplete(() =>
                        {
                            UpdateProgress(userRecipe);
                        });
                }
                else
                {
                    // Below rating 5, the first leg counts to a full old bar. Its completion
                    // callback then empties the bar and counts from 0 to ToNumerator over the
                    // remaining share.
                    _currentTweener2 = DOTween.To(() => temp,
                        (x) =>
                        {
                            FVProgressText.text = x.ToString() + "/" + _gachaRecipeData.FromDenominator.ToString();
                            SoundManager.Play("SFX_exp_ticker");
                        },
                        _gachaRecipeData.FromDenominator, beforeLevelUpPeriod).SetEase(Ease.Linear).OnComplete(() =>
                        {
                            // Resetting temp makes the second counter start from 0 rather than
                            // from the old numerator.
                            temp = 0;
                            FVProgress.fillAmount = 0f;
                            _currentTweener = FVProgress.DOFillAmount((float)_gachaRecipeData.ToNumerator / (float)_gachaRecipeData.ToDenominator, afterLevelUpPeriod).SetEase(Ease.Linear);
                            _currentTweener2 = DOTween.To(() => temp,
                            (x) =>
                            {
                                FVProgressText.text = x.ToString() + "/" + _gachaRecipeData.ToDenominator.ToString();
                            },
                            _gachaRecipeData.ToNumerator, afterLevelUpPeriod).SetEase(Ease.Linear).OnComplete(() =>
                            {
                                UpdateProgress(userRecipe);
                            });
                        });
                }

                // The star effect starts once the first leg has had time to fill the bar.
                yield return new WaitForSeconds(beforeLevelUpPeriod);
                EffectIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_star");
                EffectIcon.transform.localScale = Vector3.one * 1.2f;
                _currentTweener = EffectIcon.DOColor(new Color(1f, 1f, 1f, 1f), 0.1f);
                _currentTweener2 = EffectIcon.transform.DOScale(1.5f, 0.15f).OnComplete(() =>
                {
                    _currentTweener2 = EffectIcon.transform.DOScale(1f, 0.2f);
                });

                yield return new WaitForSeconds(0.4f);
                // The flying star targets the star slot at userRecipe.Rating - 1. For example, a
                // rating of 3 uses index 2. It then redraws the stars at ToRating and pops that
                // slot.
                _currentTweener = EffectIcon.transform.DOMove(RatingStarList[userRecipe.Rating - 1].transform.position, 0.8f).SetEase(Ease.OutQuad).OnComplete(() =>
                {
                    EffectIcon.color = new Color(1f, 1f, 1f, 0f);
                    ViewManager.UpdateStarList(_gachaRecipeData.ToRating, RatingStarList, false);

                    _currentTweener = RatingStarList[userRecipe.Rating - 1].transform.DOScale(1.5f, 0.15f).OnComplete(() =>
                    {
                        _currentTweener = RatingStarList[userRecipe.Rating - 1].transform.DOScale(1f, 0.15f);
                    });
                });

                yield return new WaitForSeconds(0.5f);
            }
            else if (userRecipe.NextRecipeRating == null)
            {
                // Counts from one step below, matching the starting bar set earlier. With
                // RequireGemStep 5, a GemStep of 0 counts from 4 and a GemStep of 3 counts from 2.
                var temp = userRecipe.GemStep > 0 ? userRecipe.GemStep - 1 : userRecipe.Recipe.RequireGemStep - 1;
                // A GemStep of 0 here means the bar filled and wrapped, so it animates to full and
                // shows a gem icon that rises and fades.
                if (userRecipe.GemStep == 0)
                {
                    _currentTweener = GemProgress.DOFillAmount(1f, 0.2f).SetEase(Ease.Linear);
                    _currentTweener2 = DOTween.To(() => temp,
                        (x) =>
                        {
                            GemProgressText.text = x.ToString() + "/" + userRecipe.Recipe.RequireGemStep.ToString();
                            SoundManager.Play("SFX_exp_ticker");
                        },
                        userRecipe.Recipe.RequireGemStep, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
                        {
                            UpdateProgress(userRecipe);
                        });

                    yield return new WaitForSeconds(0.2f);
                    EffectIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_gem");
                    EffectIcon.transform.localScale = Vector3.one * 1.2f;
                    _currentTweener = EffectIcon.DOColor(new Color(1f, 1f, 1f, 1f), 0.1f);
                    _currentTweener2 = EffectIcon.transform.DOScale(1.5f, 0.15f).OnComplete(() =>
                    {
                        _currentTweener2 = EffectIcon.transform.DOScale(1f, 0.2f);
                    });

                    yield return new WaitForSeconds(0.7f);
                    // The gem rises 40 units in world space while fading out over the same second.
                    _currentTweener = EffectIcon.transform.DOMoveY(EffectIcon.transform.position.y + 40f, 1f).SetEase(Ease.OutQuad);
                    _currentTweener2 = EffectIcon.DOColor(new Color(1f, 1f, 1f, 0f), 1f);
                    yield return new WaitForSeconds(0.3f);
                }
                else
                {
                    // Otherwise the bar moves one step, for example from 2/5 to 3/5, with no gem
                    // effect.
                    _currentTweener = GemProgress.DOFillAmount((float)userRecipe.GemStep / (float)userRecipe.Recipe.RequireGemStep, 0.2f).SetEase(Ease.Linear);
                    _currentTweener2 = DOTween.To(() => temp,
                        (x) =>
                        {
                            GemProgressText.text = x.ToString() + "/" + userRecipe.Recipe.RequireGemStep.ToString();
                            SoundManager.Play("SFX_exp_ticker");
                        },
                        userRecipe.GemStep, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
                        {
                            UpdateProgress(userRecipe);
                        });
                }
            }
            else
            {
                // No rating change, so the bar and counter run straight from the old numerator to
                // ToNumerator over 0.5s.
                int temp = _gachaRecipeData.FromNumerator;
                _currentTweener = FVProgress.DOFillAmount((float)_gachaRecipeData.ToNumerator / (float)_gachaRecipeData.ToDenominator, 0.5f).SetEase(Ease.Linear);
                _currentTweener2 = DOTween.To(() => temp,
                    (x) =>
                    {
                        FVProgressText.text = x.ToString() + "/" + _gachaRecipeData.ToDenominator.ToString();
                        SoundManager.Play("SFX_exp_ticker");
                    },
                    _gachaRecipeData.ToNumerator, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        UpdateProgress(userRecipe);
                    });
            }

            yield return new WaitForSeconds(1f);

            yield return new WaitForSeconds(0.8f);

            // Challenge dishes get the confirm button. Other dishes get the serve button, showing
            // the coin amount from GetRecipeServeCoin.
            if (_gachaRecipeData.UserChefChallengeRecipe != null)
            {
                ConfirmButton.gameObject.SetActive(true);
            }
            else
            {
                ServeCoinText.text = UserService.GetRecipeServeCoin(_gachaRecipeData.UserRecipe.RecipeId, _gachaRecipeData.IsShiny).ToString();
                ServeButton.gameObject.SetActive(true);
            }

            // Uses the index already advanced past this dish. With 3 dishes and the first showing,
            // 3 - 1 = 2 remain, so the button reads "Next" and the bubble shows 2.
            int remainDishCount = _gachaRecipeDataList.Count - _currentIndex;
            if (remainDishCount > 0)
            {
                ConfirmButtonText.text = UserService.GetUIText("NextText");
                RemainDishCountText.text = remainDishCount.ToString();
                RemainDishCountBubble.DOFade(1, 0.2f);
            }
            else
            {
                ConfirmButtonText.text = UserService.GetUIText("OkayText");
            }

            // The reveal is over, so the skip button is hidden.
            SkipAnimationButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Moves to the next dish, or when none remain, leaves the panel through one of two
        /// overlays.
        /// </summary>
        public void OnConfirmButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            // When CheckUpdateNextRecipe returns true, the next dish's reveal has already started
            // and nothing else happens here.
            if (!CheckUpdateNextRecipe())
            {
                if (ViewManager.TriggerEventPanelView.gameObject.activeSelf)
                {
                    ViewManager.TriggerEventPanelView.Close();
                }

                // A single challenge entry anywhere in the list sends the player to the challenge
                // panel instead of the kitchen.
                if (_gachaRecipeDataList.Any(x => x.UserChefChallengeRecipe != null))
                {
                    ViewManager.GameOverlayView.ShowWhiteOutOverlay(() =>
                    {
                        ViewManager.HideAnimatedBackground();

                        Close();
                        ViewManager.ChefChallengePanelView.Show(true);
                        // The panel is given the challenge recipe of every entry, including null
                        // ones for non-challenge dishes.
                        ViewManager.ChefChallengePanelView.Init(_gachaRecipeDataList.Select(x => x.UserChefChallengeRecipe).ToList());
                    });
                }
                else
                {
                    // Closes the panel and resumes the map music inside the overlay callback, once
                    // the switch to "Kitchen" is underway.
                    ViewManager.GameOverlayView.ShowSwitchSceneOverlay(() =>
                    {
                        ViewManager.HideAnimatedBackground();

                        Close();
                        ViewManager.ResumeMapMusic();

                        // The tutorial check runs only when PreShopDialog has neither started nor
                        // finished, so it can't run twice.
                        if (!UserService.IsTutorialStarted("PreShopDialog") && !UserService.IsTutorialFinished("PreShopDialog"))
                        {
                            UserService.CheckStartTutorial("PreShopDialog");
                        }
                    }, "Kitchen", false);
                }

                // Runs right away on both exit paths, without waiting for the overlay callbacks.
                ViewManager.HUDView.UpdateChefChallengeProgress();
            }
        }

        /// <summary>
        /// Serving goes through the same next-or-exit path as confirming.
        /// </summary>
        public void OnServeButtonClick()
        {
            OnConfirmButtonClick();
        }

        /// <summary>
        /// Jumps the reveal to its end state with the same layout values RewardAnimation reaches,
        /// so both paths leave the dish looking the same.
        /// </summary>
        public void OnSkipAnimationButtonClick()
        {
            // Stopping the coroutine first prevents it from starting new tweens after the handles
            // below are killed.
            StopAllCoroutines();

            // Only the two stored handles are killed; any other tween that is still running plays
            // out.
            if (_currentTweener != null && _currentTweener.IsComplete() == false)
            {
                _currentTweener.Kill();
            }

            if (_currentTweener2 != null && _currentTweener2.IsComplete() == false)
            {
                _currentTweener2.Kill();
            }

            SkipAnimationButton.gameObject.SetActive(false);
            RotateBg.color = new Color(1f, 1f, 1f, 0.7f);
            TopBanner.color = new Color(1f, 1f, 1f, 1f);

            RectTransform topBannerRect = TopBanner.GetComponent<RectTransform>();
            // Matches the banner's final size and position from the reveal.
            topBannerRect.SetWidth(574f);
            topBannerRect.anchoredPosition = new Vector2(0f, 345f);
            if (_gachaRecipeData.UserChefChallengeRecipe != null)
            {
                ChallengeTitleText.gameObject.SetActive(true);
            }
            else
            {
                TitleText.gameObject.SetActive(true);
            }

            if (_gachaRecipeData.UserChefChallengeRecipe != null)
            {
                TopChefChallengeContainer.alpha = 1;
            }
            FVGainText.gameObject.SetActive(_gachaRecipeData.UserChefChallengeRecipe == null);

            RectTransform backgroundRect = RecipeBackground.GetComponent<RectTransform>();
            // Puts the table background at the reveal's final x position of -10, skipping both
            // slide legs.
            backgroundRect.anchoredPosition = new Vector2(-10f, backgroundRect.anchoredPosition.y);
            RecipeContainer.SetActive(true);
            UIAnimator.PlayAnimation("Loop", true);

            // Stars are drawn at ToRating directly, and the scale and colour are reset in case a
            // pop tween was cut off mid-way.
            ViewManager.UpdateStarList(_gachaRecipeData.ToRating, RatingStarList, false);
            foreach (var star in RatingStarList)
            {
                star.color = new Color(1f, 1f, 1f, 1f);
                star.transform.localScale = Vector3.one;
            }

            var recipeBannerCanvasGroup = RecipeBanner.GetComponent<CanvasGroup>();
            recipeBannerCanvasGroup.alpha = 1f;
            RectTransform recipeBannerRect = RecipeBanner.GetComponent<RectTransform>();
            recipeBannerRect.anchoredPosition = new Vector2(0f, recipeBannerRect.anchoredPosition.y);

            // Puts the progress bar in its end state straight away, as the animated fills would
            // have done on completion.
            UpdateProgress(_gachaRecipeData.UserRecipe);

            InfoCanvasGroup.alpha = 1f;
            RectTransform infoRect = InfoCanvasGroup.GetComponent<RectTransform>();

            if (_gachaRecipeData.MagicPowderEffect != null)
            {
                infoRect.anchoredPosition = new Vector2(0f, -210f);
            }
            else
            {
                infoRect.anchoredPosition = new Vector2(0f, -188f);
            }

            // The star effect is hidden outright. The gem effect below is replayed because a wrap
            // to GemStep 0 is still shown.
            EffectIcon.color = new Color(1f, 1f, 1f, 0f);

            // Matches the gem wrap case of the reveal: EarnGemStep set and GemStep back at 0.
            if (_gachaRecipeData.EarnGemStep && _gachaRecipeData.UserRecipe.GemStep == 0)
            {
                EffectIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_gem");
                EffectIcon.transform.localScale = Vector3.one * 1.2f;
                EffectIcon.DOColor(new Color(1f, 1f, 1f, 1f), 0.1f);
                EffectIcon.transform.DOScale(1.5f, 0.15f).OnComplete(() =>
                {
                    EffectIcon.transform.DOScale(1f, 0.2f);
                });

                // The delays stand in for the coroutine's 0.7s wait before the rise and fade.
                EffectIcon.transform.DOMoveY(EffectIcon.transform.position.y + 40f, 1f).SetEase(Ease.OutQuad).SetDelay(0.7f);
                EffectIcon.DOColor(new Color(1f, 1f, 1f, 0f), 1f).SetDelay(0.7f);
            }

            if (_gachaRecipeData.UserChefChallengeRecipe != null)
            {
                ConfirmButton.gameObject.SetActive(true);
            }
            else
            {
                ServeCoinText.text = UserService.GetRecipeServeCoin(_gachaRecipeData.UserRecipe.RecipeId, _gachaRecipeData.IsShiny).ToString();
                ServeButton.gameObject.SetActive(true);
            }

            // _currentIndex is already past this dish, so the count matches the one at the end of
            // the reveal.
            int remainDishCount = _gachaRecipeDataList.Count - _currentIndex;
            if (remainDishCount > 0)
            {
                ConfirmButtonText.text = UserService.GetUIText("NextText");
                RemainDishCountText.text = remainDishCount.ToString();
                RemainDishCountBubble.DOFade(1, 0.2f);
            }
            else
            {
                ConfirmButtonText.text = UserService.GetUIText("OkayText");
            }
        }
        #endregion
    }
}

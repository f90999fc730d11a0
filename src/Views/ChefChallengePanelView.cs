/*
 * Runs the challenge panel: builds a tile per challenge recipe and a reward tile per reward of the
 * next diner level, then plays completion effects. Init can run many times; tiles are built on the
 * first call and only resubscribed later, while reward tiles are rebuilt every call. Init also
 * stores the newly completed records and starts UpdateAnimation, which animates their tiles and
 * runs CompleteAnimation when the challenge can be completed. Input is blocked through the game
 * overlay during these sequences and released at their end, where a pending Facebook save is also
 * made. The Complete button moves on to the kitchen and a transition overlay.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Facebook.Unity;
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class ChefChallengePanelView : BasePanelView
    {
        /// <summary>
        /// Built once from UserService.UserChefChallengeRecipeList and kept across Close, in that
        /// list's order.
        /// </summary>
        private List<ChefChallengeElementView> _elementList = new List<ChefChallengeElementView>();
        private List<RewardElementView> _rewardElementList = new List<RewardElementView>();

        private UserData _userData;
        /// <summary>
        /// Records whose tiles play the completion animation on this showing; null means none.
        /// </summary>
        private List<UserChefChallengeRecipe> _targetUserChefChallengeRecipeList;

        public Text ChefChallengeTitleText;
        public LayoutGroup ElementGrid;
        public GameObject ElementPrefab;

        public GameObject ChallengeRewardContainer;
        public GameObject ChallengeRewardContent;
        public Text ChallengeRewardText;

        public LayoutGroup RewardElementGrid;
        public GameObject RewardElementPrefab;

        public Button CloseButton;

        public CanvasGroup CompleteContainer;
        public Image RotateBg;

        public RectTransform CompleteBanner;
        public Text CompleteBannerText;

        public CanvasGroup DinerLevelIcon;
        public Text DinerLevelText;
        public Button CompleteButton;

        /// <summary>
        /// Set on the first Init, to choose between building the tiles and resubscribing them.
        /// </summary>
        private bool _inited;

        /// <param name="targetUserChefChallengeRecipeList">The list of user chef challenge recipes which should be animated.</param>
        public void Init(List<UserChefChallengeRecipe> targetUserChefChallengeRecipeList = null)
        {
            ViewManager.ShowAnimatedBackground("Blue", 5);

            if (!_inited)
            {
                _userData = UserService.UserData;
                _inited = true;

                _elementList = UserService.UserChefChallengeRecipeList.Select(x => CreateElementView(x)).ToList();
            }
            else
            {
                // Close cleared these tiles' subscriptions, so they are restored here.
                foreach (var element in _elementList)
                {
                    element.Resubscribe();
                }
            }

            _targetUserChefChallengeRecipeList = targetUserChefChallengeRecipeList;

            // Old reward tiles are disposed and destroyed before new ones are built, so no rewards
            // from an earlier showing remain.
            foreach (var element in _rewardElementList)
            {
                element.Dispose();
                Destroy(element.gameObject);
            }
            _rewardElementList = UserService.GetRewardList(UserService.UserData.NextDinerLevel.RewardGroup).Select(x => CreateRewardElementView(x)).ToList();

            ChefChallengeTitleText.text = UserService.GetOtherText("ChefChallengeTitle", _userData.NextDinerLevel.Level);
            RefreshLanguage();

            // Starts the FinishDialog tutorial only if it has neither started nor finished.
            if (!UserService.IsTutorialStarted("FinishDialog")
                && !UserService.IsTutorialFinished("FinishDialog"))
            {
                UserService.CheckStartTutorial("FinishDialog");
            }

            // Hidden unless the challenge can be completed; in that case CompleteAnimation
            // prepares the container.
            if (!UserService.CanCompleteChefChallenge())
            {
                CompleteContainer.gameObject.SetActive(false);
            }

            // When the challenge can be completed the close button is hidden, leaving the Complete
            // button as the way out.
            CloseButton.gameObject.SetActive(!UserService.CanCompleteChefChallenge());

            StartCoroutine(UpdateAnimation());
        }

        private IEnumerator UpdateAnimation()
        {
            if (_targetUserChefChallengeRecipeList != null)
            {
                ViewManager.GameOverlayView.ShowBlocker();

                foreach (var targetUserChefChallengeRecipe in _targetUserChefChallengeRecipeList)
                {
                    // Targets are matched to tiles with ==; a target with no tile is skipped, and
                    // all found tiles animate at the same time.
                    var element = _elementList.FirstOrDefault(x => x.UserChefChallengeRecipe == targetUserChefChallengeRecipe);
                    if (element != null)
                    {
                        element.PlayCompleteAnimation();
                    }
                }

                // One second covers most of a tile's roughly 1.1 s animation; if the challenge can
                // be completed a further 1.5 s follows, so the finish sequence starts 2.5 s in.
                yield return new WaitForSecondsRealtime(1f);

                if (UserService.CanCompleteChefChallenge())
                {
                    yield return new WaitForSecondsRealtime(1.5f);

                    StartCoroutine(CompleteAnimation());
                }
                else
                {
                    yield return new WaitForSecondsRealtime(0.5f);

                    // Only this branch releases the blocker here; in the completable branch
                    // CompleteAnimation releases it at its end.
                    ViewManager.GameOverlayView.HideOverlay();

                    if (UserService.UserData.NeedFacebookSave)
                    {
                        UserService.DoFacebookSave();
                    }
                }
            }
            else
            {
                // Opening with nothing newly completed but a completable challenge goes straight
                // to the finish sequence after 1 s.
                if (UserService.CanCompleteChefChallenge())
                {
                    ViewManager.GameOverlayView.ShowBlocker();

                    yield return new WaitForSecondsRealtime(1f);

                    StartCoroutine(CompleteAnimation());
                }
            }

            yield break;
        }

        /// <summary>
        /// Timeline: the container fades in over 0.3 s; at 0.5 s the banner grows from width 200 to
        /// 560 by 114 over 0.6 s; at 1.1 s its text, the rotating background at 30% alpha and the
        /// diner level icon appear; at 2.6 s the Complete button shows and input is released.
        /// </summary>
        private IEnumerator CompleteAnimation()
        {
            ViewManager.GameOverlayView.ShowBlocker();

            CompleteContainer.gameObject.SetActive(true);
            CompleteContainer.alpha = 0;

            CompleteBanner.SetWidth(200);
            CompleteBanner.gameObject.SetActive(false);

            CompleteBannerText.gameObject.SetActive(false);
            RotateBg.color = new Color(1, 1, 1, 0);

            DinerLevelIcon.alpha = 0;
            // Shows the diner level the challenge reaches, as the title and rewards do.
            DinerLevelText.text = _userData.NextDinerLevel.Level.ToString();

            CompleteButton.gameObject.SetActive(false);

            CompleteContainer.DOFade(1, 0.3f);

            yield return new WaitForSecondsRealtime(0.5f);

            SoundManager.Play("SFX_reward");

            CompleteBanner.gameObject.SetActive(true);
            CompleteBanner.DOSizeDelta(new Vector2(560, 114), 0.6f).SetEase(Ease.OutBack, 1.5f);

            yield return new WaitForSecondsRealtime(0.6f);

            CompleteBannerText.gameObject.SetActive(true);

            RotateBg.DOFade(0.3f, 0.3f);
            DinerLevelIcon.DOFade(1f, 0.3f);

            yield return new WaitForSecondsRealtime(1.5f);

            CompleteButton.gameObject.SetActive(true);

            if (UserService.UserData.NeedFacebookSave)
            {
                UserService.DoFacebookSave();
            }

            ViewManager.GameOverlayView.HideOverlay();
        }

        public ChefChallengeElementView CreateElementView(UserChefChallengeRecipe userChefChallengeRecipe)
        {
            var elementGO = Instantiate(ElementPrefab, ElementGrid.transform);
            var elementView = elementGO.GetComponent<ChefChallengeElementView>();

            elementView.Init(userChefChallengeRecipe);

            return elementView;
        }

        public RewardElementView CreateRewardElementView(Reward reward)
        {
            var elementGO = Instantiate(RewardElementPrefab, RewardElementGrid.transform);
            var elementView = elementGO.GetComponent<RewardElementView>();

            elementView.Init(reward);

            return elementView;
        }

        /// <summary>
        /// Clears each tile's Completed subscription so hidden tiles stop redrawing; the next Init
        /// resubscribes them.
        /// </summary>
        public override void Close()
        {
            foreach (var element in _elementList)
            {
                element.ClearDisposables();
            }

            ViewManager.HideAnimatedBackground();

            base.Close();
        }

        #region UI Callbacks

        public override void OnCloseButtonClick()
        {
            base.OnCloseButtonClick();

            ViewManager.HideAnimatedBackground();
        }

        public void OnChallengeBubbleButtonClick()
        {
            // Ignored once the challenge can be completed, as are the reward button and the tile
            // buttons.
            if (UserService.CanCompleteChefChallenge()) return;

            SoundManager.PlayButtonGeneral();

            var dialogText = UserService.GetOtherText("ChefChallengeIntroBubble", _userData.NextDinerLevel.Level);

            ViewManager.ChefChallengeBubbleView.Show();
            ViewManager.ChefChallengeBubbleView.Init(dialogText, _userData.NextDinerLevel.ChefChallengeBubbleNpcId);
        }

        public void OnChallengeRewardButtonClick()
        {
            if (UserService.CanCompleteChefChallenge()) return;

            SoundManager.PlayButtonGeneral();

            StartCoroutine(ShowRewardAnimation());
        }

        public void OnCompleteButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            // Closing the panel and showing the transition overlay happen in the overlay's
            // callback, with Kitchen passed to the overlay.
            ViewManager.GameOverlayView.ShowSwitchSceneOverlay(() =>
            {
                Close();

                ViewManager.ChefChallengeTransitionOverlayView.Show();
                ViewManager.ChefChallengeTransitionOverlayView.Init();

            }, "Kitchen");
        }

        /// <summary>
        /// Scales the reward content from 0.95 to 0.98 with a bouncy ease over 0.2 s, then settles
        /// it at 1 over 0.1 s, all in unscaled time.
        /// </summary>
        private IEnumerator ShowRewardAnimation()
        {
            var duration = 0.2f;

            ChallengeRewardContainer.SetActive(true);
            ChallengeRewardContent.transform.localScale = Vector3.one * 0.95f;

            ChallengeRewardContent.transform.DOScale(Vector3.one * 0.98f, duration).SetEase(Ease.OutBack, 5).SetUpdate(true);

            yield return new WaitForSecondsRealtime(duration);

            ChallengeRewardContent.transform.DOScale(Vector3.one, duration / 2f).SetEase(Ease.OutQuad).SetUpdate(true);

            yield break;
        }

        public void OnCloseChallengeRewardButtonClick()
        {
            SoundManager.PlayButtonClose();

            ChallengeRewardContainer.SetActive(false);
        }

        #endregion

        #region Language

        /// <summary>
        /// Tiles refresh their text before the base panel does.
        /// </summary>
        public override void RefreshLanguage()
        {
            foreach (var element in _elementList)
            {
                element.RefreshLanguage();
            }

            base.RefreshLanguage();
        }

        #endregion
    }
}

/*
 * Runs one tutorial step: a guiding hand animation and, when an NPC bubble is wired up, a
 * character who types out the tutorial text. Init resets state, hides the hands and bubble,
 * optionally hides the NPC, moves the panel for three bubble tutorials and starts the
 * StartTutorial coroutine, which reveals everything after TutorialStartDelay.
 * OnContinueButtonClick first finishes the typing, and only after EnableContinue has run does a
 * later click finish the tutorial or chain to the next dialog. Waits use real time and tweens use
 * SetUpdate(true), so the sequence runs even when the time scale is zero.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using QUARENEX.Services;
using Spine.Unity;
using DG.Tweening;

namespace QUARENEX.Views
{
    public class TutorialView : BaseUIView
    {
        /// <summary>
        /// Seconds of unscaled time before StartTutorial reveals anything; PreStartBlocker stays
        /// active for that span.
        /// </summary>
        public float TutorialStartDelay = 0;

        private Camera _UICamera;
        /// <summary>
        /// Finds the camera tagged UICamera on first use and caches it. Init uses it to place the
        /// panel over the kitchen table.
        /// </summary>
        public Camera UICamera
        {
            get
            {
                if (_UICamera == null)
                {
                    _UICamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
                }
                return _UICamera;
            }
        }

        public GameObject PreStartBlocker;

        public List<SkeletonGraphic> TutorialHandList;

        // NPC
        public CanvasGroup NpcBubble;
        public Text NpcNameText;
        public Text NpcBubbleText;
        public Image NextSprite;
        public NpcAnimator NpcAnimator;

        public bool AnimateBubbleText = true;
        private string _tutorialName;
        /// <summary>
        /// _tutorialText holds the localized text. _tweenerText holds the form from
        /// ViewManager.GetTweenerText, which DOText types out and a skip click shows at once.
        /// </summary>
        private string _tutorialText = string.Empty;
        private string _tweenerText = string.Empty;
        /// <summary>
        /// False while the text is typing and for 0.5 seconds after; it decides whether a click
        /// skips the typing or advances the tutorial.
        /// </summary>
        private bool _enableContinue = false;
        private Tweener _textTweener;

        // Common
        public RectTransform PanelRect;

        /// <summary>
        /// hideNpc defaults to true, so the character stays hidden until StartTutorial shows it.
        /// IntroDialog passes false when chaining to IntroDialog2, which keeps the character on
        /// screen.
        /// </summary>
        public void Init(string tutorialName, bool hideNpc = true)
        {
            _tutorialName = tutorialName;

            if (PreStartBlocker != null)
            {
                PreStartBlocker.gameObject.SetActive(true);
            }

            _tutorialText = string.Empty;
            _tweenerText = string.Empty;
            _enableContinue = false;

            // The hands start fully transparent and fade in during StartTutorial.
            foreach (var hand in TutorialHandList)
            {
                hand.color = new Color(1, 1, 1, 0);
            }

            if (NpcBubble != null)
            {
                var npcId = UserService.GetTutorialNpc(_tutorialName);

                if (hideNpc)
                {
                    NpcAnimator.gameObject.SetActive(false);
                }
                this.NpcAnimator.Init(npcId, "Idle", true);

                NpcBubble.alpha = 0;
                NpcBubbleText.text = string.Empty;
                NextSprite.gameObject.SetActive(false);
            }

            switch (_tutorialName)
            {
                case "BubbleCollectArrow":
                case "BubbleCookArrow":
                case "BubbleRushArrow":
                    if (PanelRect != null)
                    {
                        // The kitchen table's world position goes through the main camera to
                        // viewport coordinates, then through the UI camera back to world space.
                        // Only its y is used, and the panel is then shifted up by a further 110
                        // units.
                        var viewportPos = Camera.main.WorldToViewportPoint(ViewManager.MapView.KitchenTable.transform.position);
                        var uiPos = UICamera.ViewportToWorldPoint(viewportPos);
                        PanelRect.transform.position = new Vector3(PanelRect.transform.position.x, uiPos.y, PanelRect.transform.position.z);
                        PanelRect.anchoredPosition = new Vector2(PanelRect.anchoredPosition.x, PanelRect.anchoredPosition.y + 110);
                    }
                    break;
            }

            StartCoroutine(StartTutorial());
        }

        public IEnumerator StartTutorial()
        {
            yield return new WaitForSecondsRealtime(this.TutorialStartDelay);

            if (PreStartBlocker != null)
            {
                PreStartBlocker.gameObject.SetActive(false);
            }

            foreach (var hand in TutorialHandList)
            {
                hand.DOColor(new Color(1, 1, 1, 1), 0.2F).SetUpdate(true);
                hand.AnimationState.SetAnimation(0, "Click", true);
            }

            if (NpcBubble != null && this.NpcAnimator != null)
            {
                var npcId = UserService.GetTutorialNpc(_tutorialName);
                this.NpcAnimator.gameObject.SetActive(true);

                SoundManager.Play("SFX_speech_bubble");
                NpcBubble.transform.localScale = Vector3.one * 0.8F;
                NpcBubble.transform.DOScale(1, 0.4F).SetEase(Ease.OutBack).SetUpdate(true);
                NpcBubble.DOFade(1, 0.4F).SetEase(Ease.OutBack).SetUpdate(true);
                if (NpcNameText != null)
                {
                    NpcNameText.text = UserService.GetOtherText("NpcName", npcId);
                }

                yield return new WaitForSecondsRealtime(0.4F);

                _tutorialText = UserService.GetTutorialText(_tutorialName);
                this.NpcAnimator.PlayAnimation("Talk", true);

                if (AnimateBubbleText)
                {
                    _tweenerText = ViewManager.GetTweenerText(NpcBubbleText, _tutorialText);
                    // Typing runs at 40 characters per second, so a 120-character text takes 3
                    // seconds.
                    var time = _tweenerText.Length / 40F;
                    _enableContinue = false;
                    NpcBubbleText.text = string.Empty;
                    // When typing completes, EnableContinue runs half a second of real time
                    // later.
                    this._textTweener = NpcBubbleText.DOText(_tweenerText, time).SetEase(Ease.Linear).SetUpdate(true).OnComplete(() =>
                    {
                        DOVirtual.DelayedCall(0.5F, EnableContinue);
                    });
                }
                else
                {
                    NpcBubbleText.text = _tutorialText;
                    _enableContinue = true;
                }

                // NextSprite appears 0.5 seconds after typing starts, not after it ends.
                yield return new WaitForSecondsRealtime(0.5F);
                this.NextSprite.gameObject.SetActive(true);
            }
            yield break;
        }

        // Button Action
        public void EnableContinue()
        {
            _enableContinue = true;
        }

        public void OnContinueButtonClick()
        {
            // A click while continue is disabled jumps the typing to its end. The tweener's
            // OnComplete still schedules EnableContinue, so a click after that half second
            // advances.
            if (!_enableContinue)
            {
                if (this._textTweener != null)
                {
                    this._textTweener.Complete();
                }
                NpcBubbleText.text = _tweenerText;
            }
            else if (_enableContinue)
            {
                SoundManager.PlayButtonGeneral();

                // IntroDialog re-inits this same view as IntroDialog2 instead of finishing, and
                // IntroDialog2 then finishes both. FinishShopDialog finishes and switches to the
                // Kitchen scene, closing the shop gacha panel. MagicPowderDialog finishes and
                // opens the magic powder container, and any other name is simply finished.
                switch (_tutorialName)
                {
                    case "IntroDialog":
                        this.Init("IntroDialog2", false);
                        break;
                    case "IntroDialog2":
                        this.UserService.CheckFinishTutorial("IntroDialog");
                        this.UserService.CheckFinishTutorial("IntroDialog2");
                        break;
                    case "FinishShopDialog":
                        this.UserService.CheckFinishTutorial(_tutorialName);
                        ViewManager.GameOverlayView.ShowSwitchSceneOverlay(() =>
                        {
                            ViewManager.ShopGachaPanelView.Close();
                        }, "Kitchen", false);
                        break;
                    case "MagicPowderDialog":
                        this.UserService.CheckFinishTutorial(_tutorialName);
                        ViewManager.GachaRecipePanelView.ShowMagicPowderContainer();
                        break;
                    default:
                        this.UserService.CheckFinishTutorial(_tutorialName);
                        break;
                }
            }
        }
    }
}

/*
 * Shows an NPC speech bubble that types out a dialog text and, on a later tap, hands over to the
 * chef challenge panel. Init resets the bubble and starts the TextAnimation coroutine. That
 * coroutine waits StartDelay, pops the bubble in and types the text with a DOTween text tween.
 * OnContinueButtonClick works in two stages tied to the shared _enableContinue flag: while it is
 * false a tap only finishes the typing, and once the tween's completion has set it a tap closes
 * the bubble and opens the panel. All waits and tweens run in unscaled time, so they play even
 * while the time scale is zero.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class ChefChallengeBubbleView : BasePanelView
    {
        /// <summary>
        /// When false, the full text appears at once instead of being typed out.
        /// </summary>
        public bool AnimateBubbleText = true;
        /// <summary>
        /// Seconds of unscaled time before the bubble appears; PreStartBlocker stays active for
        /// that span.
        /// </summary>
        public float StartDelay;

        private Camera _UICamera;
        private string _dialogText = string.Empty;
        /// <summary>
        /// Gate for the second stage of OnContinueButtonClick; EnableContinue sets it half a second
        /// after the typing tween finishes, and an untyped text sets it as soon as it shows.
        /// </summary>
        private bool _enableContinue;
        private int _npcId;
        /// <summary>
        /// Text prepared by ViewManager.GetTweenerText for the tween; a first tap shows this value
        /// at once.
        /// </summary>
        private string _tweenerText = string.Empty;
        private Tweener _textTweener;

        public GameObject PreStartBlocker;
        public CanvasGroup NpcBubble;
        public Text NpcNameText;
        public Text NpcBubbleText;
        public Image NextSprite;
        public NpcAnimator NpcAnimator;
        public Camera UICamera
        {
            get
            {
                if (_UICamera == null)
                {
                    // Looked up by tag on first use, then cached in _UICamera.
                    _UICamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
                }
                return _UICamera;
            }
        }

        public void Init(string dialogText, int npcId)
        {
            UserService.UpdateChefChallengeBubbleShown();

            if (PreStartBlocker != null)
            {
                PreStartBlocker.gameObject.SetActive(true);
            }

            _dialogText = dialogText;
            _npcId = npcId;
            _enableContinue = false;

            if (NpcBubble != null)
            {
                NpcAnimator.Init(_npcId, "Idle", true, true);
                NpcBubble.alpha = 0;
                NpcBubbleText.text = string.Empty;
                NextSprite.gameObject.SetActive(false);
            }

            StartCoroutine(TextAnimation());
        }

        public IEnumerator TextAnimation()
        {
            yield return new WaitForSecondsRealtime(StartDelay);

            if (PreStartBlocker != null)
            {
                PreStartBlocker.gameObject.SetActive(false);
            }
            if (NpcBubble != null && NpcAnimator != null)
            {
                NpcAnimator.gameObject.SetActive(true);
                SoundManager.Play("SFX_speech_bubble");
                NpcBubble.transform.localScale = Vector3.one * 0.8f;
                NpcBubble.transform.DOScale(1, 0.4f).SetEase(Ease.OutBack).SetUpdate(true);
                NpcBubble.DOFade(1, 0.4f).SetEase(Ease.OutBack).SetUpdate(true);

                if (NpcNameText != null)
                {
                    NpcNameText.text = UserService.GetOtherText("NpcName", _npcId);
                }

                yield return new WaitForSecondsRealtime(0.4f);

                NpcAnimator.PlayAnimation("Talk", true);

                if (AnimateBubbleText)
                {
                    _tweenerText = ViewManager.GetTweenerText(NpcBubbleText, _dialogText);

                    // Typing runs at 40 characters per second of the raw dialog length: a
                    // 120-character text takes 3 seconds.
                    var time = _dialogText.Length / 40f;

                    _enableContinue = false;
                    NpcBubbleText.text = string.Empty;

                    // Typing is rich-text aware; OnComplete schedules EnableContinue half a second
                    // later, so a tap right at the end still only finishes the text.
                    _textTweener = NpcBubbleText
                        .DOText(_tweenerText, time, true)
                        .SetEase(Ease.Linear)
                        .SetUpdate(true)
                        .OnComplete(() => { DOVirtual.DelayedCall(0.5f, EnableContinue); });
                }
                else
                {
                    NpcBubbleText.text = _dialogText;
                    _enableContinue = true;
                }

                yield return new WaitForSecondsRealtime(0.5f);

                NextSprite.gameObject.SetActive(true);
                yield break;
            }

        }

        public void EnableContinue()
        {
            _enableContinue = true;
        }

        public void OnContinueButtonClick()
        {
            if (!_enableContinue)
            {
                if (_textTweener != null)
                {
                    // Complete jumps the tween to its end and also fires its OnComplete, which
                    // schedules EnableContinue; the first tap after that delay closes the bubble.
                    _textTweener.Complete();
                }
                NpcBubbleText.text = _tweenerText;
            }
            else if (_enableContinue)
            {
                SoundManager.PlayButtonGeneral();

                Close();

                // The panel opens behind a quick black-out only when it is not already showing;
                // otherwise closing the bubble just reveals it.
                if (!ViewManager.ChefChallengePanelView.gameObject.activeSelf)
                {
                    ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() =>
                    {
                        ViewManager.ChefChallengePanelView.Show();
                        ViewManager.ChefChallengePanelView.Init();
                    });
                }
            }
        }

    }
}

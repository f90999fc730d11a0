/*
 * Plays an intro for a new customer. Init switches the music, forces the current npc and starts a
 * timed coroutine: the character walks in, idles and pops a speech bubble. It then types its
 * localized intro and reveals the confirm button. Confirming closes the panel behind a
 * scene-switch overlay to the kitchen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Sirenix.OdinInspector;

namespace QUARENEX.Views
{
    public class NpcIntroPanelView : BasePanelView
    {
        public RectTransform NpcRect;
        public NpcAnimator NpcAnimator;
        public CanvasGroup TopBubble;
        public Text TopBubbleText;
        public Button ConfirmButton;
        public Text ConfirmButtonText;
        private int _npcId;

        public void Init(int npcId)
        {
            SoundManager.PlayMusic("BG_kitchen");
            _npcId = npcId;
            UserService.ForceUpdateCurrentNpc(_npcId);
            NpcAnimator.Init(_npcId, "Walk", true);
            ViewManager.ShowAnimatedBackground("Yellow", 6);
            RefreshLanguage();
            StartCoroutine(PopAnimation());
            // The coroutine already ran its own ResetBubble before its first wait, so this second
            // call leaves the same hidden state.
            ResetBubble();
        }

        private void ResetBubble()
        {
            TopBubble.alpha = 0f;
            TopBubbleText.text = string.Empty;
            NpcRect.gameObject.SetActive(false);
            ConfirmButton.gameObject.SetActive(false);
        }

        private IEnumerator PopAnimation()
        {
            ResetBubble();
            yield return new WaitForSecondsRealtime(0.1f);
            NpcRect.gameObject.SetActive(true);
            // From(true) treats 450 as an offset, so the npc slides in from 450 units along x back
            // to its placed position over three seconds.
            NpcRect.DOAnchorPosX(450, 3).From(true);
            NpcAnimator.PlayAnimation("Walk");
            yield return new WaitForSecondsRealtime(3f);
            NpcAnimator.PlayAnimation("Idle");
            yield return new WaitForSecondsRealtime(1f);
            SoundManager.Play("SFX_speech_bubble");
            TopBubble.transform.localScale = Vector3.one * 0.8f;
            TopBubble.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack, 2);
            TopBubble.DOFade(1f, 0.3f);
            yield return new WaitForSecondsRealtime(0.3f);
            var tweenerText = ViewManager.GetTweenerText(TopBubbleText, UserService.GetUIText("Npc" + _npcId + "IntroBubbleText"));
            // Typing runs at 40 characters per second; for example, an 80-character text types in
            // 2 seconds, then a 2-second pause follows before the button appears.
            var duration = tweenerText.Length / 40f;
            TopBubbleText.DOText(tweenerText, duration).SetEase(Ease.Linear);
            yield return new WaitForSecondsRealtime(duration + 2f);
            ConfirmButton.gameObject.SetActive(true);
            ConfirmButtonText.text = UserService.GetUIText("Npc" + _npcId + "ConfirmButtonText");
        }

        public void OnConfirmButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.GameOverlayView.ShowSwitchSceneOverlay(() =>
            {
                ViewManager.HideAnimatedBackground();
                Close();
            }, "Kitchen", false);
        }
    }
}

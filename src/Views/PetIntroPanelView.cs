/*
 * Introduces a newly owned pet, as NpcIntroPanelView does for a customer. Init shows the pet (a
 * KitchenPet customization) in its Ready state on the yellow background and starts a timed
 * coroutine: the pet pops in, a speech bubble fades in and types the pet's bonus description,
 * the pet idles and the confirm button appears. Confirming hides the background and closes; back
 * is ignored while the panel is on top.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace QUARENEX.Views
{
    public class PetIntroPanelView : BasePanelView
    {
        public RectTransform PetRect;
        public PetAnimator PetAnimator;
        public Text PetNameText;
        public CanvasGroup TopBubble;
        public Text TopBubbleText;
        public Button ConfirmButton;
        private int _customizationId;

        public void Init(int customizationId)
        {
            _customizationId = customizationId;
            PetAnimator.Init(_customizationId, "Ready", true);
            ViewManager.ShowAnimatedBackground("Yellow", 6);
            RefreshLanguage();
            StartCoroutine(PopAnimation());
        }

        private IEnumerator PopAnimation()
        {
            TopBubble.alpha = 0f;
            TopBubbleText.text = string.Empty;
            PetRect.gameObject.SetActive(false);
            ConfirmButton.gameObject.SetActive(false);
            yield return new WaitForSecondsRealtime(0.1f);
            PetRect.gameObject.SetActive(true);
            PetRect.localScale = Vector3.one * 0.8f;
            PetRect.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack, 2);
            yield return new WaitForSecondsRealtime(1f);
            SoundManager.Play("SFX_speech_bubble");
            TopBubble.transform.localScale = Vector3.one * 0.8f;
            TopBubble.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack, 2);
            TopBubble.DOFade(1f, 0.3f);
            yield return new WaitForSecondsRealtime(0.3f);
            var description = ViewManager.GetCustomizationDescription(UserService.GetUserCustomization(_customizationId));
            var tweenerText = ViewManager.GetTweenerText(TopBubbleText, description);
            // Typing runs at 40 characters per second, then a 2-second pause.
            var duration = tweenerText.Length / 40f;
            TopBubbleText.DOText(tweenerText, duration).SetEase(Ease.Linear);
            yield return new WaitForSecondsRealtime(duration + 2f);
            PetAnimator.Init(_customizationId, "Idle", true);
            ConfirmButton.gameObject.SetActive(true);
        }

        public void OnConfirmButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.HideAnimatedBackground();
            Close();
        }

        public override void RefreshLanguage()
        {
            PetNameText.text = UserService.GetOtherText("CustomizationName", _customizationId);
            base.RefreshLanguage();
        }
    }
}

/*
 * Runs first-time character creation in three timed steps: choosing a gender, entering a name,
 * then confirming the character. Coroutines that wait in real time, together with DOTween fades
 * and scales, reveal each step. The chosen gender is kept in a field between clicks and decides
 * which head customization is assigned on Next and unlocked on confirm. The head, body and hat
 * spots fetched in Init supply the animator's skin. Confirming saves the trimmed name and gender,
 * switches to the Kitchen scene and starts the intro tutorial. The debug cheat buttons skip this
 * flow by saving finished states for the tutorials. Init must run before any button handler,
 * because the spots and the animator are set up there.
 */
using System.Collections;
using DG.Tweening;
using QUARENEX.Business;
using QUARENEX.Models;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class CreatePlayerPanelView: BasePanelView
    {
        [Header("Step 1")]
        public CanvasGroup Step1Container;
        public Image MaleButtonBackground;
        public Image FemaleButtonBackground;
        public Button NextButton;

        [Header("Step 2")]
        public CanvasGroup Step2Container;
        public PlayerAnimator PlayerAnimator;
        public GameObject PlayerNameContainer;
        public InputField PlayerNameText;
        public CanvasGroup IntroBubble;
        public CanvasGroup ConfirmBubble;
        public Text ConfirmBubbleText;
        public Button ConfirmNameButton;
        public Button ConfirmPlayerButton;
        public Button SkipInitTutorialButton;
        public Button SkipAllTutorialButton;

        /// <summary>
        /// Stays null until a gender button is clicked. Next only appears after such a click, so
        /// the switches below see "Male" or "Female".
        /// </summary>
        private string _currentGender;
        /// <summary>
        /// Customization ids passed to UserService.GetUserCustomization for each gender's head. The
        /// same id is assigned on Next and unlocked on confirm.
        /// </summary>
        private int _maleHeadId = 106;
        private int _femaleHeadId = 102;

        /// <summary>
        /// Read once in Init. OnNextButtonClick reads their CustomizationId right after assigning
        /// the head, to build the walking player's skin.
        /// </summary>
        public UserCustomizationSpot PlayerHead { get; set; }
        public UserCustomizationSpot PlayerBody { get; set; }
        public UserCustomizationSpot PlayerHat { get; set; }

        public void Init()
        { 
            PlayerHead = UserService.GetUserCustomizationSpot("PlayerHead");
            PlayerBody = UserService.GetUserCustomizationSpot("PlayerBody");
            PlayerHat = UserService.GetUserCustomizationSpot("PlayerHat");

            PlayerAnimator.Init("Animations/SkeletonData/Player/player_SkeletonData");
            ViewManager.ShowAnimatedBackground("Yellow", 6);
            // Every step element starts hidden or at zero alpha, so the fades and scale tweens
            // below start from nothing.
            Step1Container.alpha = 0;
            NextButton.gameObject.SetActive(false);
            Step2Container.alpha = 0;
            IntroBubble.alpha = 0;
            ConfirmBubble.alpha = 0;
            PlayerNameContainer.SetActive(false);
            ConfirmNameButton.gameObject.SetActive(false);
            ConfirmPlayerButton.gameObject.SetActive(false);
            StartCoroutine(StepOneAnimation());
            ClearDisposables();

            // The cheat shortcuts are visible only in debug builds with EnableCheat on, and
            // picking a gender hides them again.
            SkipInitTutorialButton.gameObject.SetActive(UnityEngine.Debug.isDebugBuild && ProjectApplicationDetails.CurrentDetails.EnableCheat);
            SkipAllTutorialButton.gameObject.SetActive(UnityEngine.Debug.isDebugBuild && ProjectApplicationDetails.CurrentDetails.EnableCheat);

            PlayerNameText.keyboardType = TouchScreenKeyboardType.NamePhonePad;
            RefreshLanguage();
        }

        /// <summary>
        /// Waits one real-time second, so a changed Time.timeScale does not delay it. It then grows
        /// step one from 0.8 to full size with an OutBack overshoot of 2 while fading it in over
        /// 0.3s.
        /// </summary>
        private IEnumerator StepOneAnimation()
        {
            yield return new WaitForSecondsRealtime(1f);
            Step1Container.transform.localScale = Vector3.one * 0.8f;
            Step1Container.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack, 2);
            Step1Container.DOFade(1, 0.3f);
        }

        public void OnMaleButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            _currentGender = "Male";
            MaleButtonBackground.sprite = ViewManager.UIAtlas.GetSprite("button_select");
            FemaleButtonBackground.sprite = ViewManager.UIAtlas.GetSprite("button_white");
            NextButton.gameObject.SetActive(true);
            SkipInitTutorialButton.gameObject.SetActive(false);
            SkipAllTutorialButton.gameObject.SetActive(false);
            UserService.TrackStats("create_001_choosegender", "Male", string.Empty, string.Empty);
        }

        public void OnFemaleButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            _currentGender = "Female";
            MaleButtonBackground.sprite = ViewManager.UIAtlas.GetSprite("button_white");
            FemaleButtonBackground.sprite = ViewManager.UIAtlas.GetSprite("button_select");
            NextButton.gameObject.SetActive(true);
            SkipInitTutorialButton.gameObject.SetActive(false);
            SkipAllTutorialButton.gameObject.SetActive(false);
            UserService.TrackStats("create_001_choosegender", "Female", string.Empty, string.Empty);
        }

        public void OnNextButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Hiding Next right away keeps a second click from starting another step-two
            // coroutine.
            NextButton.gameObject.SetActive(false);

            // There is no default case, so any other gender value assigns no head.
            switch (_currentGender)
            {
                case "Male":
                    UserService.AssignUserCustomization(UserService.GetUserCustomization(_maleHeadId));
                    break;

                case "Female":
                    UserService.AssignUserCustomization(UserService.GetUserCustomization(_femaleHeadId));
                    break;
            }

            PlayerAnimator.PlayAnimation("Walk", true);
            PlayerAnimator.UpdatePlayerSkin(PlayerHead.CustomizationId, PlayerBody.CustomizationId, PlayerHat.CustomizationId);
            UserService.TrackStats("create_002_next", string.Empty, string.Empty, string.Empty);
            StartCoroutine(StepTwoAnimation());
        }

        /// <summary>
        /// Timeline from the Next click: at 0.2s step one slides to x=-640 over 0.5s and the player
        /// is placed at x=450. At 1.2s step two appears and the player walks linearly to x=0 over
        /// 3s. At 4.2s the player idles and the name field and intro bubble appear. At 4.6s focus
        /// moves to the name input.
        /// </summary>
        private IEnumerator StepTwoAnimation()
        {
            yield return new WaitForSecondsRealtime(0.2f);
            RectTransform step1Rect = Step1Container.GetComponent<RectTransform>();
            step1Rect.DOAnchorPosX(-640, 0.5F).SetEase(Ease.InBack, 1);
            RectTransform playerRect = PlayerAnimator.GetComponent<RectTransform>();
            playerRect.anchoredPosition = new Vector2(450, playerRect.anchoredPosition.y);
            yield return new WaitForSecondsRealtime(1f);
            Step2Container.alpha = 1;
            playerRect.DOAnchorPosX(0f, 3f).SetEase(Ease.Linear);

            yield return new WaitForSecondsRealtime(3f);
            PlayerAnimator.PlayAnimation("IdleUI", true);
            PlayerNameContainer.SetActive(true);
            SoundManager.Play("SFX_speech_bubble");
            IntroBubble.transform.localScale = Vector3.one * 0.8f;
            IntroBubble.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack, 2);
            IntroBubble.DOFade(1, 0.3f);

            yield return new WaitForSecondsRealtime(0.4f);
            // Selecting the input field gives it focus, so typing can begin without tapping it
            // first.
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(PlayerNameText.gameObject, null);
        }

        /// <summary>
        /// The confirm button shows only when the text has at least one non-whitespace character.
        /// For example, "   " trims to length 0 and hides the button, while " Ann " shows it.
        /// </summary>
        public void OnInputFieldUpdated()
        {
            if (string.IsNullOrEmpty(PlayerNameText.text))
            {
                ConfirmNameButton.gameObject.SetActive(false);
                return;
            }
            if (PlayerNameText.text.Trim().Length == 0)
            {
                ConfirmNameButton.gameObject.SetActive(false);
                return;
            }
            ConfirmNameButton.gameObject.SetActive(true);
        }

        public void OnConfirmNameButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ConfirmNameButton.gameObject.SetActive(false);
            PlayerNameContainer.SetActive(false);
            // The name is trimmed the same way wherever it is used: in tracking here, in the
            // confirm bubble and when saved.
            UserService.TrackStats("create_003_confirmname", PlayerNameText.text.Trim(), string.Empty, string.Empty);
            StartCoroutine(StepThreeAnimation());
        }

        private IEnumerator StepThreeAnimation()
        {
            PlayerAnimator.PlayAnimation("Happy", true);
            IntroBubble.DOFade(0, 0.2f);
            // The UI text is used as a format string, and its {0} placeholder receives the trimmed
            // name.
            ConfirmBubbleText.text = string.Format(UserService.GetUIText("SelectCharacterPanelText4"), PlayerNameText.text.Trim());
            // The confirm bubble starts 0.5s after the intro bubble's 0.2s fade begins, so the two
            // are not shown at the same time.
            yield return new WaitForSecondsRealtime(0.5f);
            SoundManager.Play("SFX_speech_bubble");
            ConfirmBubble.transform.localScale = Vector3.one * 0.8f;
            ConfirmBubble.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack, 2);
            ConfirmBubble.DOFade(1, 0.3f);
            ConfirmPlayerButton.gameObject.SetActive(true);
        }

        public void OnConfirmPlayerButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // The name and gender are stored before the head unlock and the scene switch.
            UserService.UpdatePlayer(PlayerNameText.text.Trim(), _currentGender);

            switch (_currentGender)
            {
                case "Male":
                    UserService.UnlockUserCustomization(UserService.GetUserCustomization(_maleHeadId), true);
                    break;

                case "Female":
                    UserService.UnlockUserCustomization(UserService.GetUserCustomization(_femaleHeadId), true);
                    break;
            }

            UserService.TrackStats("create_004_go", string.Empty, string.Empty, string.Empty);
            // Hiding the background, closing the panel and starting the IntroDialog tutorial all
            // run in the overlay's callback for the Kitchen switch, not immediately.
            ViewManager.GameOverlayView.ShowSwitchSceneOverlay(() =>
            {
                ViewManager.HideAnimatedBackground();
                Close();
                UserService.CheckStartTutorial("IntroDialog");
            }, "Kitchen", false);
        }

        /// <summary>
        /// Applies the female head and the name "Player" directly. It then marks tutorials Finished
        /// in the dictionary's enumeration order, saving each one, and stops after the one named
        /// FinishDialog. Tutorials enumerated after it keep their stored state.
        /// </summary>
        public void OnSkipInitTutorialButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.UpdateUsedCheat();

            UserService.UnlockUserCustomization(UserService.GetUserCustomization(_femaleHeadId), true);
            UserService.AssignUserCustomization(UserService.GetUserCustomization(_femaleHeadId));
            UserService.UpdatePlayer("Player", "Female");

            foreach (UserTutorial individualUserTutorial in UserService.UserTutorialDict.Values)
            {
                individualUserTutorial.ActionType = "Finished";
                UserTutorialDao.Save(individualUserTutorial);
                if (individualUserTutorial.TutorialName == "FinishDialog")
                    break;
            }

            ViewManager.HideAnimatedBackground();
            Close();
        }

        /// <summary>
        /// Applies the same defaults as the shortcut above but marks every tutorial Finished. The
        /// tutorial list view's disposables are cleared before any ActionType is rewritten.
        /// </summary>
        public void OnSkipAllTutorialButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.UpdateUsedCheat();

            UserService.UnlockUserCustomization(UserService.GetUserCustomization(_femaleHeadId), true);
            UserService.AssignUserCustomization(UserService.GetUserCustomization(_femaleHeadId));
            UserService.UpdatePlayer("Player", "Female");

            ViewManager.TutorialListView.ClearDisposables();
            foreach (UserTutorial individualUserTutorial in UserService.UserTutorialDict.Values)
            {
                individualUserTutorial.ActionType = "Finished";
                UserTutorialDao.Save(individualUserTutorial);
            }

            ViewManager.HideAnimatedBackground();
            Close();
        }
    }
}

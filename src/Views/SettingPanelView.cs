/*
 * Drives the settings panel: music and sound on/off toggles, a language chooser, a social account
 * connect or disconnect button, purchase restore, and buttons for an external page and support
 * mail. The volumes live in two private fields. Every update method writes them back to
 * PlayerPrefs and SoundManager before redrawing the matching buttons and label. Changing the
 * language refreshes every view through ViewManager, and RefreshLanguage here rebuilds the labels
 * this class composes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using QUARENEX.Services;
using Melsatra;

namespace QUARENEX.Views
{
    public class SettingPanelView : BasePanelView
    {
        private QUARENEXFacebookService _FacebookService;

        /// <summary>
        /// If TryResolve leaves the field null, resolution is attempted again on the next access.
        /// </summary>
        public QUARENEXFacebookService FacebookService
        {
            get
            {
                if (_FacebookService == null)
                {
                    SC.TryResolve<QUARENEXFacebookService>(out _FacebookService);
                }
                return _FacebookService;
            }
        }

        public Text MusicText;
        public Button MusicOnButton;
        public Button MusicOffButton;

        public Text SoundText;
        public Button SoundOnButton;
        public Button SoundOffButton;

        public Button CloudSaveButton;
        public Button RestoreButton;
        public Text FacebookConnectText;

        public GameObject LanguageContainer;
        public Image ENBackground;
        public Image ZHTWBackground;
        public Image ZHCNBackground;
        public Image FRBackground;
        public Image JPBackground;
        public Image KRBackground;

        public Text ENText;
        public Text ZHTWText;
        public Text ZHCNText;
        public Text FRText;
        public Text JPText;
        public Text KRText;

        /// <summary>
        /// The toggle handlers write only 0 or 1 here, while values loaded from PlayerPrefs are
        /// used as stored.
        /// </summary>
        private float _musicVolume;
        private float _soundVolume;

        /// <summary>
        /// SoundManager stores both volumes as 1 on a first run, so music and sound start on.
        /// The update calls apply the loaded values. The cloud save button, the restore
        /// button and the language chooser start hidden, and the content is scrolled back to the
        /// top.
        /// </summary>
        public void Init()
        {
            _musicVolume = PlayerPrefs.GetFloat("music_volume");
            _soundVolume = PlayerPrefs.GetFloat("sound_volume");
            UpdateMusicVolume();
            UpdateSoundVolume();
            InvokeCommitDatabase();
            CloudSaveButton.gameObject.SetActive(false);
            RestoreButton.gameObject.SetActive(false);
            UpdateFacebookConnectText();
            LanguageContainer.SetActive(false);

            RectTransform tmp = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
            tmp.anchoredPosition = new Vector2(tmp.anchoredPosition.x, 0);
            RefreshLanguage();
        }

        /// <summary>
        /// Saves the volume and applies it to SoundManager. It shows the On button for any positive
        /// volume and the Off button only at exactly 0, so for non-negative values exactly one of
        /// the two is visible.
        /// </summary>
        public void UpdateMusicVolume()
        {
            PlayerPrefs.SetFloat("music_volume", _musicVolume);
            SoundManager.MusicVolume = _musicVolume;
            MusicOnButton.gameObject.SetActive(_musicVolume > 0 ? true : false);
            MusicOffButton.gameObject.SetActive(_musicVolume == 0 ? true : false);

            UpdateMusicText();
        }

        public void UpdateMusicText()
        {
            // The label reads On only at a volume of exactly 1, which is the only non-zero value
            // the toggle writes.
            MusicText.text = UserService.GetUIText("MusicText") + ": " + (_musicVolume == 1 ? UserService.GetUIText("OnText") : UserService.GetUIText("OffText"));
        }

        /// <summary>
        /// Same steps as UpdateMusicVolume, for the sound effects volume and its own PlayerPrefs
        /// key.
        /// </summary>
        public void UpdateSoundVolume()
        {
            PlayerPrefs.SetFloat("sound_volume", _soundVolume);
            SoundManager.SoundVolume = _soundVolume;
            SoundOnButton.gameObject.SetActive(_soundVolume > 0 ? true : false);
            SoundOffButton.gameObject.SetActive(_soundVolume == 0 ? true : false);

            UpdateSoundText();
        }

        public void UpdateSoundText()
        {
            SoundText.text = UserService.GetUIText("SoundText") + ": " + (_soundVolume == 1 ? UserService.GetUIText("OnText") : UserService.GetUIText("OffText"));
        }

        /// <summary>
        /// ON OFF Switch for Music
        /// </summary>
        public void OnMusicButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            // Flips only the exact values 0 and 1. Any other stored volume is left unchanged, but
            // UpdateMusicVolume still saves and reapplies it.
            if (_musicVolume == 0)
            {
                _musicVolume = 1;
            }
            else if (_musicVolume == 1)
            {
                _musicVolume = 0;
            }

            UpdateMusicVolume();
        }

        /// <summary>
        /// ON OFF Switch for Sound
        /// </summary>
        public void OnSoundButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            // Same flip as the music toggle: 0 becomes 1, 1 becomes 0, and other values stay.
            if (_soundVolume == 0)
            {
                _soundVolume = 1;
            }
            else if (_soundVolume == 1)
            {
                _soundVolume = 0;
            }

            UpdateSoundVolume();
        }

        public void OnFollowUsButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.OpenFacebookLink();
        }

        public void OnMelsatraButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Application.OpenURL("http://www.studio.example");
        }

        public void OnCloudSaveButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.CloudActionPanelView.Init(false);
            ViewManager.CloudActionPanelView.Show();
        }

        /// <summary>
        /// Restore reports back through a callback. The alert panel is shown before Init, and its
        /// text depends only on the success flag.
        /// </summary>
        public void OnRestoreButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            SC.Resolve<IAPService>().Restore((success) => {
                if (success)
                {
                    ViewManager.AlertPanelView.Show();
                    ViewManager.AlertPanelView.Init(UserService.GetUIText("RestoreSuccessText"));
                }
                else
                {
                    ViewManager.AlertPanelView.Show();
                    ViewManager.AlertPanelView.Init(UserService.GetUIText("RestoreFailText"));
                }
            });
        }

        /// <summary>
        /// The branch uses IsLoggedIn. A logged-out player gets the connect panel, whose completion
        /// callback redraws the label. A logged-in player is logged out behind the loading text,
        /// which the logout callback closes before redrawing the label.
        /// </summary>
        public void OnFacebookConnectButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            if (!FacebookService.IsLoggedIn)
            {
                ViewManager.FacebookConnectPanelView.Show();
                ViewManager.FacebookConnectPanelView.Init(() =>
                {
                    UpdateFacebookConnectText();
                });
            }
            else
            {
                ViewManager.LoadingTextView.Show();
                ViewManager.LoadingTextView.Init();

                FacebookService.Logout((logout) =>
                {
                    Debug.Log("IsFBHadLogined: " + FacebookService.IsFBHadLogined);
                    Debug.Log("IsLoggedIn: " + FacebookService.IsLoggedIn);
                    ViewManager.LoadingTextView.Close();
                    UpdateFacebookConnectText();
                });
            }
        }

        /// <summary>
        /// The label follows IsFBHadLogined rather than IsLoggedIn, and is redrawn after both
        /// connect and logout.
        /// </summary>
        public void UpdateFacebookConnectText()
        {
            if (FacebookService.IsFBHadLogined)
            {
                FacebookConnectText.text = UserService.GetUIText("FacebookConnectedText");
            }
            else
            {
                FacebookConnectText.text = UserService.GetUIText("FacebookNotConnectedText");
            }
        }

        public void OnCreditsButtonClick()
        {
            SoundManager.PlayButtonGeneral();
        }
        public void OnMailButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.SendSupportMail();
        }

        /// <summary>
        /// Opens the chooser and highlights the button that matches UserService.CurrentLanguage.
        /// </summary>
        public void OnLanguageButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            LanguageContainer.SetActive(true);
            UpdateLanguageBackground();
        }

        public void OnCloseLanguageButtonClick()
        {
            SoundManager.PlayButtonClose();
            LanguageContainer.SetActive(false);
        }

        /// <summary>
        /// Each language button sets its code and repaints the chooser highlight. It then refreshes
        /// every view through ViewManager so all localized text switches at once.
        /// </summary>
        public void OnENButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.SetLanguage("EN");
            UpdateLanguageBackground();
            ViewManager.RefreshLanguage();
        }

        public void OnZHTWButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.SetLanguage("zhTW");
            UpdateLanguageBackground();
            ViewManager.RefreshLanguage();
        }

        public void OnZHCNButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.SetLanguage("zhCN");
            UpdateLanguageBackground();
            ViewManager.RefreshLanguage();
        }

        public void OnFRButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.SetLanguage("FR");
            UpdateLanguageBackground();
            ViewManager.RefreshLanguage();
        }

        public void OnJPButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.SetLanguage("JP");
            UpdateLanguageBackground();
            ViewManager.RefreshLanguage();
        }

        public void OnKRButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.SetLanguage("KR");
            UpdateLanguageBackground();
            ViewManager.RefreshLanguage();
        }

        /// <summary>
        /// The button whose code equals CurrentLanguage gets the blue sprite and blue text outline,
        /// and all others get green. GetComponents&lt;Shadow&gt; also returns Outline components,
        /// since Outline derives from Shadow in Unity UI. For example, with "FR" selected,
        /// FRBackground uses button_blue_s and the other five use button_green_s.
        /// </summary>
        public void UpdateLanguageBackground()
        {
            ENBackground.sprite = (UserService.CurrentLanguage == "EN" ? ViewManager.UIAtlas.GetSprite("button_blue_s") : ViewManager.UIAtlas.GetSprite("button_green_s"));
            ZHTWBackground.sprite = (UserService.CurrentLanguage == "zhTW" ? ViewManager.UIAtlas.GetSprite("button_blue_s") : ViewManager.UIAtlas.GetSprite("button_green_s"));
            ZHCNBackground.sprite = (UserService.CurrentLanguage == "zhCN" ? ViewManager.UIAtlas.GetSprite("button_blue_s") : ViewManager.UIAtlas.GetSprite("button_green_s"));
            FRBackground.sprite = (UserService.CurrentLanguage == "FR" ? ViewManager.UIAtlas.GetSprite("button_blue_s") : ViewManager.UIAtlas.GetSprite("button_green_s"));
            JPBackground.sprite = (UserService.CurrentLanguage == "JP" ? ViewManager.UIAtlas.GetSprite("button_blue_s") : ViewManager.UIAtlas.GetSprite("button_green_s"));
            KRBackground.sprite = (UserService.CurrentLanguage == "KR" ? ViewManager.UIAtlas.GetSprite("button_blue_s") : ViewManager.UIAtlas.GetSprite("button_green_s"));
            foreach (Shadow shadow in ENText.GetComponents<Shadow>())
            {
                shadow.effectColor = UserService.CurrentLanguage == "EN" ? OutlineColor.BlueOutline : OutlineColor.GreenOutline;
            }
            foreach (Shadow shadow in ZHTWText.GetComponents<Shadow>())
            {
                shadow.effectColor = UserService.CurrentLanguage == "zhTW" ? OutlineColor.BlueOutline : OutlineColor.GreenOutline;
            }
            foreach (Shadow shadow in ZHCNText.GetComponents<Shadow>())
            {
                shadow.effectColor = UserService.CurrentLanguage == "zhCN" ? OutlineColor.BlueOutline : OutlineColor.GreenOutline;
            }
            foreach (Shadow shadow in FRText.GetComponents<Shadow>())
            {
                shadow.effectColor = UserService.CurrentLanguage == "FR" ? OutlineColor.BlueOutline : OutlineColor.GreenOutline;
            }
            foreach (Shadow shadow in JPText.GetComponents<Shadow>())
            {
                shadow.effectColor = UserService.CurrentLanguage == "JP" ? OutlineColor.BlueOutline : OutlineColor.GreenOutline;
            }
            foreach (Shadow shadow in KRText.GetComponents<Shadow>())
            {
                shadow.effectColor = UserService.CurrentLanguage == "KR" ? OutlineColor.BlueOutline : OutlineColor.GreenOutline;
            }
        }

        /// <summary>
        /// Rebuilds the labels this class composes from several localized strings, then calls the
        /// base refresh.
        /// </summary>
        public override void RefreshLanguage()
        {
            UpdateMusicText();
            UpdateSoundText();
            UpdateFacebookConnectText();
            base.RefreshLanguage();
        }
    }
}

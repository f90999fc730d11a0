/*
 * Shows the what's-new popup with the current app version, Facebook connect or share buttons, and
 * outbound links. Init chooses which Facebook button to show from the login state and whether the
 * player has already shared, then sizes the panel to fit. A confirmed share grants the configured
 * gem reward once and marks it as shared. Every path that calls Close may chain to the starter
 * pack offer.
 */
using UnityEngine;
using UnityEngine.UI;
using QUARENEX.Services;
using QUARENEX.Business;
using SC = Melsatra.SC;
using DG.Tweening;

namespace QUARENEX.Views
{
    public class WhatsNewPanelView : BasePanelView
    {
        private QUARENEXFacebookService _FacebookService;
        /// <summary>
        /// Resolved lazily from the service container. While it is unresolved each access tries
        /// again, and a null result hides both Facebook buttons.
        /// </summary>
        protected QUARENEXFacebookService FacebookService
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

        public Text VersionText;
        public RectTransform MainGrid;
        public RectTransform WhatsNewRect;
        public GameObject WhatsNewContainer;
        public Text VersionText2;
        public Button FacebookConnectButton;
        public Button FacebookShareButton;
        public Text FacebookShareGemAmountText;

        public void Init()
        {
            // Both version labels get the same formatted text, with the application version
            // filling the first placeholder.
            this.VersionText.text = this.VersionText2.text = string.Format(this.UserService.GetUIText("WhatsNewPanelVersionText"), ProjectApplicationDetails.CurrentDetails.ApplicationVersion);
            this.FacebookConnectButton.gameObject.SetActive(FacebookService != null && !FacebookService.IsLoggedIn);
            // Connect shows only when logged out, and share only when logged in and not yet
            // shared, so at most one of the two is visible.
            this.FacebookShareButton.gameObject.SetActive(FacebookService != null && FacebookService.IsLoggedIn && !this.UserService.UserStats.FacebookShared);
            this.FacebookShareGemAmountText.text = this.UserService.GetGeneralConfig("FacebookShareGem").ToString();

            // The base height of 299 grows to 517 when a Facebook button is visible.
            float height = 299;
            if (FacebookConnectButton.gameObject.activeSelf || FacebookShareButton.gameObject.activeSelf)
            {
                height += 218;
            }
            WhatsNewRect.SetHeight(height);

            // Resets the grid's scroll to the top each time the panel opens.
            MainGrid.anchoredPosition = new Vector2(MainGrid.anchoredPosition.x, 0);
            this.RefreshLanguage();
        }

        public override void Close()
        {
            base.Close();

            // After closing, the starter pack pops up if it is Active and has not yet been
            // auto-shown. This also runs when Close is reached from the connect or share flows.
            if (!UserService.UserStarterPack.AutoPopupShown && UserService.UserStarterPack.ActionType == "Active")
            {
                ViewManager.StarterPackPanelView.Show();
                ViewManager.StarterPackPanelView.Init();
            }
        }

        public void OnFacebookConnectButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.FacebookConnectPanelView.Show();
            ViewManager.FacebookConnectPanelView.Init();
            this.Close();
        }

        public void OnFacebookShareButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Stops a second reward if the button is pressed again after a share went through.
            if (UserService.UserStats.FacebookShared)
            {
                Debug.Log("facebook already shared");
                return;
            }

            if (FacebookService != null && FacebookService.IsLoggedIn)
            {
                FacebookService.SharePost("http://www.studio.example/game/share.html", (posted) =>
                {
                    // Only a confirmed post grants the reward; a cancelled or failed share leaves
                    // the panel open.
                    if (posted)
                    {
                        MainGrid.anchoredPosition = new Vector2(MainGrid.anchoredPosition.x, 0F);
                        this.Close();
                        UserService.UpdateFacebookShared();
                        // The amount is the FacebookShareGem config cast to int, the same value
                        // Init shows on the button.
                        var gem = (int)UserService.GetGeneralConfig("FacebookShareGem");
                        Debug.Log("gem = " + gem);
                        UserService.EarnGem(gem);
                        ViewManager.EarnPanelView.Show();
                        ViewManager.EarnPanelView.Init("Gem", gem);
                    }
                });
            }
        }

        public void OnOpenWhatsNewButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            WhatsNewContainer.SetActive(true);
        }

        public void OnCloseWhatsNewButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            WhatsNewContainer.SetActive(false);
        }

        public void OnMailButtonClick()
        {
            ViewManager.SettingPanelView.OnMailButtonClick();
        }

        public void OnTTBButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.OpenTTBLink();
        }

        public void OnEVLButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.OpenEVLLink();
        }

        public void OnREDButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.OpenREDLink();
        }

        public void OnMTDButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.OpenMTDLink();
        }
    }
}

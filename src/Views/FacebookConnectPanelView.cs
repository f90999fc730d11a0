/*
 * Offers to connect the social account. Init keeps an optional callback and opens the connect
 * view; its connect button logs in through QUARENEXFacebookService behind the loading text, then
 * swaps to the result view saying whether it worked (a success also hides the HUD's connect
 * button). The result view's confirm button closes the panel, and any close runs the callback
 * once, so a caller can redraw its label.
 */
using System;
using QUARENEX.Services;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class FacebookConnectPanelView : BasePanelView
    {
        private QUARENEXFacebookService _FacebookService;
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

        public GameObject ConnectContainer;
        public GameObject ResultContainer;
        public Text ResultText;

        private Action _onDone;
        private bool _loggedIn;

        public void Init(Action onDone = null)
        {
            _onDone = onDone;
            ConnectContainer.SetActive(true);
            ResultContainer.SetActive(false);
            RefreshLanguage();
        }

        public void OnConnectButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.ShowLoadingText(true);
            FacebookService.Login((loggedIn) =>
            {
                ViewManager.ShowLoadingText(false);
                _loggedIn = loggedIn;
                if (loggedIn)
                {
                    ViewManager.HUDView.HideFacebookConnectButton();
                }
                ConnectContainer.SetActive(false);
                ResultContainer.SetActive(true);
                RefreshLanguage();
            });
        }

        public void OnConfirmButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        public override void Close()
        {
            base.Close();
            var onDone = _onDone;
            _onDone = null;
            if (onDone != null)
            {
                onDone();
            }
        }

        public override void RefreshLanguage()
        {
            ResultText.text = UserService.GetUIText(_loggedIn ? "FacebookConnectPanelText1" : "FacebookConnectPanelText2");
            base.RefreshLanguage();
        }
    }
}

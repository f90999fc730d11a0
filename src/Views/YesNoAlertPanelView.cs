/*
 * Generic two-button prompt: Init sets the message and both button labels and keeps an optional
 * callback. Yes closes the panel and then runs the callback if one was given. No only closes the
 * panel, so the caller gets no signal of a refusal.
 */
using System;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class YesNoAlertPanelView : BasePanelView
    {
        public Text AlertText;
        public Text YesButtonText;
        public Text NoButtonText;

        private Action _callback;

        public void Init(string alertText, string yesText, string noText, Action callback = null)
        {
            AlertText.text = alertText;
            YesButtonText.text = yesText;
            NoButtonText.text = noText;

            this._callback = callback;

            RefreshLanguage();
        }

        public void OnYesButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            this.Close();

            if (this._callback != null)
            {
                this._callback();
            }
        }

        public void OnNoButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            this.Close();
        }
    }
}

/*
 * Shows a message with a confirm button that closes the dialog and then runs the optional callback
 * given to Init.
 */
using QUARENEX.Business;
using QUARENEX.Configuration;
using Pixio;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class AlertPanelView : BasePanelView
    {
        public Text AlertText;

        private Action _callback;
        public void Init(string alertText, Action callback = null)
        {
            AlertText.text = alertText;
            // Each Init replaces any earlier callback, so only the latest one runs.
            _callback = callback;
            RefreshLanguage();
        }

        public void OnConfirmButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
            if (_callback != null)
            {
                _callback();
            }
        }
    }
}

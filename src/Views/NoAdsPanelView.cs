/*
 * Shows a notice with localized texts, which the confirm button closes after playing the button
 * sound.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace QUARENEX.Views
{
    public class NoAdsPanelView : BasePanelView
    {
        public void Init()
        {
            RefreshLanguage();
        }

        public void OnConfirmButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }
    }
}

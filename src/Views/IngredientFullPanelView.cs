/*
 * Tells the player that storage is full. Confirming hides everything behind a quick black-out,
 * closes the shop and this notice, resets the HUD menu and opens the ingredient storage panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Sirenix.OdinInspector;

namespace QUARENEX.Views
{
    public class IngredientFullPanelView : BasePanelView
    {
        public void Init()
        {
            RefreshLanguage();
        }

        public void OnConfirmButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() =>
            {
                ViewManager.ShopPanelView.Close();
                Close();
                ViewManager.HUDView.ToggleMenu("None", true);
                ViewManager.IngredientPanelView.Show(true);
                ViewManager.IngredientPanelView.Init();
            });
        }
    }
}

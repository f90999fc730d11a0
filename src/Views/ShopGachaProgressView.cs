/*
 * Shows or hides one progress marker of the gacha; Init sets its visibility and always starts the
 * marker unearned, and UpdateProgress toggles the filled part.
 */
using DG.Tweening;
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class ShopGachaProgressView : BaseElementView
    {
        public GameObject Progress;

        public void Init(bool show)
        {
            gameObject.SetActive(show);
            UpdateProgress(false);
        }

        public void UpdateProgress(bool earned)
        {
            Progress.SetActive(earned);
        }

    }
}

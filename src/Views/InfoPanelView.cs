/*
 * Shows a popup panel whose only content is a description text set through Init.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace QUARENEX.Views
{
    public class InfoPanelView : BasePanelView
    {
        public Text DescriptionText;

        public void Init(string description)
        {
            DescriptionText.text = description;
        }
    }
}

/*
 * Shows a full-screen background in two layers, tinted by a colour code and placed at a given
 * canvas sorting order, or hides it.
 */
using QUARENEX.Business;
using QUARENEX.Configuration;
using Pixio;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class AnimatedBackgroundView : BaseView
    {
        public Canvas Canvas;
        public Image Background;
        public Image Foreground;

        /// <summary>
        /// Background and foreground tints are kept in separate tables with the same ColorCode
        /// keys; a code missing from either makes ShowAnimatedBackground throw
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<string, Color32> _BGColorDict = new Dictionary<string, Color32>
        {
            { ColorCode.White, new Color32(0xEE, 0xEE, 0xEE, 0xFF) },
            { ColorCode.Blue, new Color32(0x80, 0xF3, 0xF9, 0xFF) },
            { ColorCode.Purple, new Color32(0xBF, 0xBF, 0xF3, 0xFF) },
            { ColorCode.Yellow, new Color32(0xF9, 0xD5, 0x78, 0xFF) },
        };
        private Dictionary<string, Color32> _FGColorDict = new Dictionary<string, Color32>
        {
            { ColorCode.White, new Color32(0xFF, 0xFF, 0xFF, 0xFF) },
            { ColorCode.Blue, new Color32(0x9F, 0xFF, 0xEF, 0xFF) },
            { ColorCode.Purple, new Color32(0xD3, 0xC8, 0xFF, 0xFF) },
            { ColorCode.Yellow, new Color32(0xFB, 0xE1, 0x8E, 0xFF) },
        };
        public void ShowAnimatedBackground(string colorCode, int depth)
        {
            gameObject.SetActive(true);
            Background.color = _BGColorDict[colorCode];
            Foreground.color = _FGColorDict[colorCode];
            // Depth becomes the canvas sorting order, so a higher value draws the background over
            // canvases with lower orders; AchievementPanelView passes 0.
            Canvas.sortingOrder = depth;
        }

        public void HideAnimatedBackground()
        {
            gameObject.SetActive(false);
        }
    }
}

/*
 * Shows a localized loading caption followed by one, two or three dots that cycle every half
 * second of real time. Init chooses the caption from the saved language code, or else from the
 * device language. It then starts the coroutine that rewrites the text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace QUARENEX.Views
{
    public class LoadingTextView : BasePanelView
    {
        private string _loadingText;
        public Text LoadingText;
        /// <summary>
        /// Index of the dot count to draw next, kept in 0..2. It is never reset, so a restarted
        /// animation continues where it stopped.
        /// </summary>
        private int _loadAnimationFrame;

        public void Init()
        {
            // Captions here carry no dots, since the animation appends them.
            if (!PlayerPrefs.HasKey("language"))
            {
                if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
                {
                    _loadingText = "載入中";
                }
                else if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
                {
                    _loadingText = "载入中";
                }
                else if (Application.systemLanguage == SystemLanguage.French)
                {
                    _loadingText = "Chargement";
                }
                else if (Application.systemLanguage == SystemLanguage.Japanese)
                {
                    _loadingText = "ロード中";
                }
                else if (Application.systemLanguage == SystemLanguage.Korean)
                {
                    _loadingText = "불러오는 중";
                }
                else
                {
                    _loadingText = "Loading";
                }
            }
            else
            {
                var language = PlayerPrefs.GetString("language");
                if (language == "zhTW")
                {
                    _loadingText = "載入中";
                }
                else if (language == "zhCN")
                {
                    _loadingText = "载入中";
                }
                else if (language == "FR")
                {
                    _loadingText = "Chargement";
                }
                else if (language == "JP")
                {
                    _loadingText = "ロード中";
                }
                else if (language == "KR")
                {
                    _loadingText = "불러오는 중";
                }
                else
                {
                    _loadingText = "Loading";
                }
            }
            StartCoroutine(LoadingAnimation());
        }

        public IEnumerator LoadingAnimation()
        {
            // The loop checks activeSelf on each pass and ends once this object itself is
            // deactivated.
            while (gameObject.activeSelf)
            {
                switch (_loadAnimationFrame)
                {
                    case 0:
                        LoadingText.text = string.Format("{0}.", _loadingText);
                        break;
                    case 1:
                        LoadingText.text = string.Format("{0}..", _loadingText);
                        break;
                    case 2:
                        LoadingText.text = string.Format("{0}...", _loadingText);
                        break;
                }
                // Wraps the frame; for example, after frame 2 (three dots) the next pass shows one
                // dot again.
                _loadAnimationFrame = (_loadAnimationFrame + 1) % 3;
                // The real-time wait keeps the dots moving even while the game's time scale is
                // zero.
                yield return new WaitForSecondsRealtime(0.5f);
            }
        }
    }
}

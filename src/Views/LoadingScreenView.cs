/*
 * Shows a full loading screen with a localized caption and two sprites that swap visibility every
 * 0.4 seconds of fixed time. Init picks the caption from the saved language code, or from the
 * device language when none is saved, and makes the first sprite visible. PlayCloseAnimation fades
 * the content out and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace QUARENEX.Views
{
    public class LoadingScreenView : BasePanelView
    {
        public CanvasGroup Content;
        public Image LoadingSprite;
        public Image LoadingSprite2;
        public Text LoadingText;

        private string _loadingText;
        /// <summary>
        /// Seconds left until the next sprite swap; it is reset to 0.4 after each swap.
        /// </summary>
        private float _countdown = 0.4f;

        public void Init()
        {
            // With no saved preference the device language decides, and any language not matched
            // falls back to the English caption.
            if (!PlayerPrefs.HasKey("language"))
            {
                if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
                {
                    _loadingText = "載入中...";
                }
                else if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
                {
                    _loadingText = "载入中...";
                }
                else if (Application.systemLanguage == SystemLanguage.French)
                {
                    _loadingText = "Chargement...";
                }
                else if (Application.systemLanguage == SystemLanguage.Japanese)
                {
                    _loadingText = "ロード中...";
                }
                else if (Application.systemLanguage == SystemLanguage.Korean)
                {
                    _loadingText = "불러오는 중...";
                }
                else
                {
                    _loadingText = "Loading...";
                }
            }
            else
            {
                // Saved preferences are short codes compared exactly; an unknown code also falls
                // back to English.
                var language = PlayerPrefs.GetString("language");
                if (language == "zhTW")
                {
                    _loadingText = "載入中...";
                }
                else if (language == "zhCN")
                {
                    _loadingText = "载入中...";
                }
                else if (language == "FR")
                {
                    _loadingText = "Chargement...";
                }
                else if (language == "JP")
                {
                    _loadingText = "ロード中...";
                }
                else if (language == "KR")
                {
                    _loadingText = "불러오는 중...";
                }
                else
                {
                    _loadingText = "Loading...";
                }
            }
            LoadingSprite.color = new Color(1, 1, 1, 1);
            // Alpha 0 hides the second sprite; FixedUpdate reads the first sprite's alpha to
            // decide which sprite to show next.
            LoadingSprite2.color = new Color(0, 0, 0, 0);
            LoadingText.text = _loadingText;
        }

        public void FixedUpdate()
        {
            if (LoadingSprite == null && LoadingSprite2 == null)
            {
                return;
            }
            // Counts down in fixed steps; with Time.timeScale at zero FixedUpdate does not run, so
            // the sprites stop swapping.
            _countdown -= Time.fixedDeltaTime;
            if (_countdown <= 0)
            {
                _countdown = 0.4f;
                // The exact comparison with 1 holds because this class only ever sets alpha to
                // exactly 0 or 1.
                if (LoadingSprite.color.a == 1)
                {
                    LoadingSprite.color = new Color(0, 0, 0, 0);
                    LoadingSprite2.color = new Color(1, 1, 1, 1);
                }
                else
                {
                    LoadingSprite.color = new Color(1, 1, 1, 1);
                    LoadingSprite2.color = new Color(0, 0, 0, 0);
                }
            }
        }

        public void PlayCloseAnimation()
        {
            // SetUpdate(true) runs the one-second fade on unscaled time, and the GameObject is
            // destroyed only after the fade completes.
            Content.DOFade(0f, 1).SetUpdate(true).OnComplete(() =>
            {
                Destroy(gameObject);
            });
        }
    }
}

/*
 * Builds the achievement list once, with one row per user achievement in Order, and on later
 * openings only reattaches the rows' subscriptions. Each opening shows the purple background and
 * moves rows with a collectable reward to the top. It also puts the social achievements entry
 * above them when that entry is visible, and scrolls to the top. Close releases every row's
 * subscriptions and returns the HUD to the kitchen menu.
 */
using QUARENEX.Business;
using QUARENEX.Configuration;
using QUARENEX.Managers;
using Pixio;
using Stores;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class AchievementPanelView : BasePanelView
    {
        private SocialService _SocialService;
        /// <summary>
        /// Cached after the first successful lookup, like the services in BaseView.
        /// </summary>
        protected SocialService SocialService
        {
            get
            {
                if (_SocialService == null)
                {
                    SC.TryResolve<SocialService>(out _SocialService);
                }
                return _SocialService;
            }
        }

        public GameObject SocialAchievementContainer;
        public Text SocialAchievementText;
        public LayoutGroup ElementGrid;
        public GameObject ElementPrefab;
        List<AchievementElementView> _elementList = new List<AchievementElementView>();
        private bool _inited;

        public void Init()
        {
            ViewManager.ShowAnimatedBackground("Purple", 0);
            if (!_inited)
            {
                _inited = true;
                // ToList makes all rows now, in ascending Order.
                _elementList = UserService.UserAchievementList.OrderBy(x => x.Achievement.Order).Select(x => CreateElementView(x)).ToList();
                // Whether the social entry shows is decided only on the first Init.
                if (SocialService.Inited)
                {
                    SocialAchievementContainer.SetActive(true);
                    SocialAchievementText.text = UserService.GetUIText("GooglePlayAchievementText");
                }
                else
                {
                    SocialAchievementContainer.SetActive(false);
                }
            }
            else
            {
                // Close cleared the rows' subscriptions, so they are rebuilt here.
                foreach (var achievementElementView in _elementList)
                {
                    achievementElementView.Resubscribe();
                }
            }
            // Rows are walked from the highest Order to the lowest, and each collectable one is
            // moved to the first sibling slot, which leaves them at the top in ascending Order.
            // For example, collectable rows with Order 2 and 5 are moved as 5, then 2, and end up
            // as 2, 5.
            foreach (var achievementElement in _elementList.OrderByDescending(x => x.UserAchievement.Achievement.Order))
            {
                if (achievementElement.CollectButton.gameObject.activeSelf)
                {
                    achievementElement.GetComponent<RectTransform>().SetAsFirstSibling();
                }
            }
            // Moved after the rows, so the social entry ends up above all of them.
            if (SocialAchievementContainer.activeSelf)
            {
                SocialAchievementContainer.GetComponent<RectTransform>().SetAsFirstSibling();
            }

            // Resets the scroll content to its top, using the first VerticalLayoutGroup found
            // under the panel.
            var rt = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, 0);
            RefreshLanguage();
        }

        public AchievementElementView CreateElementView(UserAchievement userAchievement)
        {
            var obj = Instantiate(ElementPrefab, ElementGrid.transform);
            var elementView = obj.GetComponent<AchievementElementView>();
            elementView.Init(userAchievement);
            return elementView;
        }

        public override void Close()
        {
            foreach (var achievementElementView in _elementList)
            {
                achievementElementView.ClearDisposables();
            }
            ViewManager.HUDView.ToggleMenu("Kitchen", true);
            base.Close();
        }

        public void OnSocialAchievementButtonClick()
        {
            UnityEngine.Debug.Log("open social achievement");
            SocialService.ShowAchievements();
        }

        public override void RefreshLanguage()
        {
            foreach (var achievementElement in _elementList)
            {
                achievementElement.RefreshLanguage();
            }
            base.RefreshLanguage();
        }
    }
}

/*
 * The world map behind the UI: a kitchen and a restaurant container, one of which shows at a time.
 * Init builds one CookSpotView per user cook spot under the map itself, so that cooking goes on
 * whichever container shows, keeps each spot's lock in step with the diner level, spawns the
 * player at the kitchen stand spot through the world pool and shows the kitchen. Cutscenes show
 * their props in CutsceneContainer. In edit mode the decoration spots and the player take taps,
 * which open the decoration panel for that spot or the player customization panel; a tap is
 * ignored outside edit mode or while a panel is open.
 */
using System.Collections.Generic;
using System.Linq;
using QUARENEX.Business;
using QUARENEX.Managers;
using Melsatra;
using UnityEngine;

namespace QUARENEX.Views
{
    public class MapView : BaseView
    {
        public GameObject KitchenContainer;
        public GameObject RestaurantContainer;
        public GameObject CutsceneContainer;
        public GameObject EditModeContainer;
        public GameObject KitchenTable;
        public SpriteRenderer RestaurantTable;
        public GameObject NpcChair;
        public GameObject KitchenStandSpot;
        public GameObject CookSpotViewPrefab;

        private List<CookSpotView> _cookSpotViewList = new List<CookSpotView>();
        private bool _isEditMode;

        public void Init()
        {
            _cookSpotViewList = UserService.UserCookSpotList.Select(CreateCookSpotView).ToList();

            var userData = UserService.UserData;
            AddDisposable(PropertyWeakSubscription.Subscribe<UserData, int>(
                userData, () => userData.DinerLevel, OnDinerLevelChanged));
            OnDinerLevelChanged();

            SC.Resolve<WorldPoolManager>().SpawnPlayerView(KitchenStandSpot.transform);

            CutsceneContainer.SetActive(false);
            OnEditModeUpdated(false);
            UpdateMap(MapType.Kitchen);
        }

        private CookSpotView CreateCookSpotView(UserCookSpot userCookSpot)
        {
            var cookSpotView = Instantiate(CookSpotViewPrefab, transform).GetComponent<CookSpotView>();
            cookSpotView.Init(userCookSpot);
            return cookSpotView;
        }

        public CookSpotView GetCookSpotView(UserCookSpot userCookSpot)
        {
            return _cookSpotViewList.First(x => x.UserCookSpot == userCookSpot);
        }

        private void OnDinerLevelChanged()
        {
            foreach (var cookSpotView in _cookSpotViewList)
            {
                cookSpotView.OnDinerLevelChanged();
            }
        }

        public void UpdateMap(string mapType)
        {
            KitchenContainer.SetActive(mapType == MapType.Kitchen);
            RestaurantContainer.SetActive(mapType == MapType.Restaurant);
        }

        /// <summary>
        /// Every cutscene type uses the same props.
        /// </summary>
        public void EnterCutsceneAnimation(string cutsceneType)
        {
            CutsceneContainer.SetActive(true);
        }

        public void LeaveCutsceneAnimation()
        {
            CutsceneContainer.SetActive(false);
        }

        public void OnEditModeUpdated(bool isEdit)
        {
            _isEditMode = isEdit;
            EditModeContainer.SetActive(isEdit);
        }

        public void OnDecorationSpotClick(string customizationType)
        {
            if (!CanTapInEditMode())
            {
                return;
            }
            SoundManager.PlayButtonGeneral();
            ViewManager.DecorationPanelView.Show();
            ViewManager.DecorationPanelView.Init(customizationType);
        }

        public void OnPlayerClick()
        {
            if (!CanTapInEditMode())
            {
                return;
            }
            SoundManager.PlayButtonGeneral();
            ViewManager.PlayerCustomizationPanelView.Show();
            ViewManager.PlayerCustomizationPanelView.Init();
        }

        private bool CanTapInEditMode()
        {
            return _isEditMode && !ViewManager.HasDisplayPanel();
        }
    }
}

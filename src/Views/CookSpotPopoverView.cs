/*
 * The HUD bubble over one cook spot. It shows the spot's state: locked below its unlock level,
 * empty, cooking with the time left and the gem price to rush, or finished. A tap (also routed
 * here from a tap on the world spot) acts on that state: an empty spot opens the gacha recipe
 * panel for it, a cooking spot is rushed and a finished one is collected, both through the spot's
 * world view. A locked spot ignores the tap.
 */
using QUARENEX.Business;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class CookSpotPopoverView : BaseElementView
    {
        public GameObject LockedContainer;
        public Text LockedText;
        public GameObject EmptyContainer;
        public GameObject CookContainer;
        public Text RemainTimeText;
        public Text RushGemText;
        public GameObject FinishContainer;

        public UserCookSpot UserCookSpot { get; private set; }

        private bool IsLocked
        {
            get { return UserService.UserData.DinerLevel < UserCookSpot.CookSpot.UnlockDinerLevel; }
        }

        public void Init(UserCookSpot userCookSpot)
        {
            UserCookSpot = userCookSpot;
            ClearDisposables();
            AddDisposable(PropertyWeakSubscription.Subscribe(UserCookSpot, () => UserCookSpot.Tool, UpdateState));
            AddDisposable(PropertyWeakSubscription.Subscribe(UserCookSpot, () => UserCookSpot.RemainTime, UpdateState));
            UpdateState();
            RefreshLanguage();
        }

        public void OnDinerLevelChanged()
        {
            UpdateState();
        }

        private void UpdateState()
        {
            var locked = IsLocked;
            LockedContainer.SetActive(locked);
            EmptyContainer.SetActive(!locked && UserCookSpot.Tool == null);
            CookContainer.SetActive(!locked && UserCookSpot.Tool != null && UserCookSpot.RemainTime > 0);
            FinishContainer.SetActive(!locked && UserCookSpot.Tool != null && UserCookSpot.RemainTime <= 0);
            RemainTimeText.text = Converters.TimerText(UserCookSpot.RemainTime);
            RushGemText.text = UserCookSpot.RushGem.ToString();
        }

        /// <summary>
        /// No caller passes true; the gacha recipe panel offers the magic powder itself.
        /// </summary>
        public void OnPopoverClick(bool withMagicPowder)
        {
            if (IsLocked)
            {
                return;
            }

            SoundManager.PlayButtonGeneral();
            if (UserCookSpot.Tool == null)
            {
                ViewManager.GachaRecipePanelView.Show(true);
                ViewManager.GachaRecipePanelView.Init(UserCookSpot);
                return;
            }

            var cookSpotView = ViewManager.MapView.GetCookSpotView(UserCookSpot);
            // As on the world spot, a tap while a rush or collect plays is ignored, so nothing is paid twice.
            string playing = cookSpotView.ToolAnimator.CurrentAnimation;
            if (playing == "Rush" || playing == "RushBuff" || playing == "GachaCollect")
            {
                return;
            }
            if (UserCookSpot.RemainTime > 0)
            {
                cookSpotView.PlayRushAnimation();
            }
            else
            {
                cookSpotView.PlayCollectAnimation();
            }
        }

        public override void RefreshLanguage()
        {
            LockedText.text = string.Format(UserService.GetUIText("ReachLevelText"), UserCookSpot.CookSpot.UnlockDinerLevel);
        }
    }
}

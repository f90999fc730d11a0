/*
 * One active buff in the HUD: its icon, what it does and the time it has left. The element shows
 * only while time is left and follows the countdown.
 */
using QUARENEX.Business;
using Melsatra;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class HUDBuffElementView : BaseElementView
    {
        public Image BuffIcon;
        public Text DescriptionText;
        public Text RemainTimeText;

        public UserBuff UserBuff { get; private set; }

        public void Init(UserBuff userBuff)
        {
            UserBuff = userBuff;
            BuffIcon.sprite = ViewManager.UIAtlas.GetSprite(UserBuff.Buff.Icon);
            ClearDisposables();
            AddDisposable(PropertyWeakSubscription.Subscribe(UserBuff, () => UserBuff.RemainTime, OnRemainTimeChanged));
            OnRemainTimeChanged();
        }

        private void OnRemainTimeChanged()
        {
            gameObject.SetActive(UserBuff.RemainTime > 0);
            RemainTimeText.text = Converters.UnitTimerText(UserBuff.RemainTime, true, 2);
            RefreshLanguage();
        }

        public override void RefreshLanguage()
        {
            DescriptionText.text = ViewManager.GetBuffDescription(UserBuff.BuffId, UserBuff.RemainTime);
        }
    }
}

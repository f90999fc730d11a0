/*
 * One player skill card in the skill panel: icon, level, what the skill does now, and the price of
 * the next level, greyed when a coin or cash price can't be paid. A skill whose next level needs a
 * higher diner level shows its lock. Tapping an unlocked card with a next level opens the panel's
 * upgrade popup for it. The card follows the skill's level; Resubscribe restores that subscription
 * after the panel's Close cleared it.
 */
using QUARENEX.Business;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class PlayerSkillElementView : BaseElementView
    {
        public Image PlayerSkillIcon;
        public Text LevelText;
        public Text DescriptionText;
        public GameObject CurrencyContainer;
        public Image CurrencyIcon;
        public Text CurrencyText;
        public GameObject LockedContainer;
        public Text LockedText;

        public UserPlayerSkill UserPlayerSkill { get; private set; }

        private bool IsLocked
        {
            get
            {
                return UserPlayerSkill.NextPlayerSkillLevel != null
                       && UserPlayerSkill.PlayerSkill.UnlockDinerLevel > UserService.UserData.DinerLevel;
            }
        }

        public void Init(UserPlayerSkill userPlayerSkill)
        {
            UserPlayerSkill = userPlayerSkill;
            PlayerSkillIcon.sprite = ViewManager.UIAtlas.GetSprite(UserPlayerSkill.PlayerSkill.Icon);
            Resubscribe();
        }

        public void Resubscribe()
        {
            ClearDisposables();
            AddDisposable(PropertyWeakSubscription.Subscribe(UserPlayerSkill, () => UserPlayerSkill.Level, OnLevelChanged));
            OnLevelChanged();
        }

        private void OnLevelChanged()
        {
            LockedContainer.SetActive(IsLocked);
            UpdateUpgradeCurrency();
            RefreshLanguage();
        }

        public void UpdateUpgradeCurrency()
        {
            var nextLevel = UserPlayerSkill.NextPlayerSkillLevel;
            CurrencyContainer.SetActive(nextLevel != null);
            if (nextLevel == null)
            {
                return;
            }

            CurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + nextLevel.UpgradeCurrencyType.ToLower());
            CurrencyText.text = Converters.ShortenNumberText(nextLevel.UpgradeCurrencyAmount);
            // Gem prices keep their colour; the gem check happens when the upgrade is bought.
            if (nextLevel.UpgradeCurrencyType != "Gem"
                && !UserService.CanSpendCurrency(nextLevel.UpgradeCurrencyType, nextLevel.UpgradeCurrencyAmount))
            {
                CurrencyText.color = new Color(0.5f, 0.5f, 0.5f);
            }
            else
            {
                ViewManager.UpdateBuyCurrencyText(CurrencyText, nextLevel.UpgradeCurrencyType);
            }
        }

        public void OnSelectButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            if (IsLocked || UserPlayerSkill.NextPlayerSkillLevel == null)
            {
                return;
            }
            ViewManager.PlayerSkillPanelView.PlayShowUpgradeContainerAnimation(UserPlayerSkill);
        }

        public override void RefreshLanguage()
        {
            LevelText.text = string.Format(UserService.GetUIText("LevelText"), UserPlayerSkill.Level);
            DescriptionText.text = ViewManager.GetPlayerSkillDescription(UserPlayerSkill);
            LockedText.text = string.Format(UserService.GetUIText("ReachLevelText"), UserPlayerSkill.PlayerSkill.UnlockDinerLevel);
        }
    }
}

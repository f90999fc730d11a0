/*
 * Shows one achievement row: its icon, one star per level of that achievement type, the reward, a
 * progress bar and a collect button. Init fills the fixed parts, and Resubscribe hooks the row to
 * the achievement's Amount and Level so that progress, reward and buttons redraw when either
 * changes. Collecting opens the earn panel and hands the reward to UserService.
 */
using QUARENEX.Business;
using QUARENEX.Configuration;
using Pixio;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class AchievementElementView : BaseElementView
    {
        public Image AchievementIcon;
        public List<Image> LevelStarList;
        public Image RewardIcon;
        public Text RewardAmountText;
        public Text AchievementDescriptionText;
        public Image Progress;
        public Text ProgressText;
        public GameObject RewardContainer;
        public Button CollectButton;
        public GameObject LevelMaxContainer;
        public UserAchievement UserAchievement { get; set; }

        public void Init(UserAchievement userAchievement)
        {
            UpdateScrollRect();
            UserAchievement = userAchievement;
            AchievementIcon.sprite = ViewManager.UIAtlas.GetSprite(UserAchievement.Achievement.Icon);
            AchievementIcon.SetNativeSize();
            // Counts the achievement entries that share this type, which sets how many of the five
            // star slots are visible; LevelStarList must hold at least five images.
            int count = UserService.AchievementList.Count(x => x.AchievementType == UserAchievement.AchievementType);
            for (int i = 0; i < 5; i++)
            {
                LevelStarList[i].gameObject.SetActive(i < count);
            }
            Resubscribe();
        }

        public void Resubscribe()
        {
            // Each call adds two new subscriptions to the list, so the owning panel clears them on
            // Close before Init calls this again.
            AddDisposable(PropertyWeakSubscription.Subscribe<UserAchievement, int>(UserAchievement, () => UserAchievement.Amount, () => OnAmountChanged()));
            AddDisposable(PropertyWeakSubscription.Subscribe<UserAchievement, int>(UserAchievement, () => UserAchievement.Level, () => OnLevelChanged()));
            // Runs the level handler once, so the row is drawn from current values without waiting
            // for a change.
            OnLevelChanged();
        }

        public void OnAmountChanged()
        {
            UpdateProgress();
            UpdateContainer();
        }

        public void OnLevelChanged()
        {
            AchievementDescriptionText.text = UserService.GetOtherText("AchievementDescription", UserAchievement.Achievement.AchievementId);
            RewardIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + UserAchievement.Achievement.RewardCurrencyType.ToLower());
            RewardAmountText.text = UserAchievement.Achievement.RewardCurrencyAmount.ToString();
            ViewManager.UpdateStarList(UserAchievement.Level, LevelStarList, isAchievement: true);
            UpdateProgress();
            UpdateContainer();
        }

        private void UpdateProgress()
        {
            ProgressText.text = Converters.ShortenNumberText(UserAchievement.Amount) + "/" + Converters.ShortenNumberText(UserAchievement.Achievement.Amount);
            // The fill is the ratio of the current amount to the required amount; for example, 30
            // of 120 gives 0.25.
            Progress.fillAmount = (float)UserAchievement.Amount / (float)UserAchievement.Achievement.Amount;
        }

        private void UpdateContainer()
        {
            var canCollect = UserService.CanCollectUserAchievementReward(UserAchievement);
            CollectButton.gameObject.SetActive(canCollect);
            // The reward shows while the level is below the achievement's Level value, and the max
            // marker shows at exactly that value; above it, neither shows.
            RewardContainer.SetActive(UserAchievement.Level < UserAchievement.Achievement.Level);
            LevelMaxContainer.SetActive(UserAchievement.Level == UserAchievement.Achievement.Level);
        }

        public void OnCollectButtonClick()
        {
            SoundManager.PlayButtonCollect();
            // The check is repeated at click time, so a click pays out only while the service
            // still allows it.
            if (UserService.CanCollectUserAchievementReward(UserAchievement))
            {
                ViewManager.EarnPanelView.Show(true);
                // The earn panel gets the reward before CollectUserAchievementReward changes the
                // achievement's state.
                ViewManager.EarnPanelView.Init(UserAchievement.Achievement.RewardCurrencyType, UserAchievement.Achievement.RewardCurrencyAmount);
                UserService.CollectUserAchievementReward(UserAchievement);
            }
        }
    }
}

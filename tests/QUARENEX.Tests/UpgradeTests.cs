/*
 * Issue 6 through the host: tools, player skills, boosters, decorations and outfits, achievements
 * and the profile, tapped as a player would, then the rules behind them (prices and levels, skill
 * levels, new-item notices, achievement levels).
 */
using System.Linq;
using Melsatra;
using QUARENEX.Managers;
using QUARENEX.Views;
using UnityEngine;
using Xunit;

namespace QUARENEX.Tests
{
    public class UpgradeTests
    {
        private static ViewManager Views => SC.Resolve<ViewManager>();

        /// A played game with the panels of the first start (what's new, offers) closed.
        private static void Start()
        {
            TestGame.StartPlayed();
            // Closes at most five first-start panels, each time tapping close on the last active
            // BasePanelView, so the newest-listed panel goes first. The cap ends the loop if a
            // panel refuses to close, and the assert below then fails instead of the test hanging.
            for (int i = 0; i < 5 && Views.HasDisplayPanel(); i++)
            {
                TestGame.Run("tap " + TestGame.Active<BasePanelView>().Last().GetType().Name + ".OnCloseButtonClick", "wait 1");
            }
            Assert.False(Views.HasDisplayPanel());
        }

        private static void OpenTools()
        {
            TestGame.Run("tap HUDView.OnUpgradeButtonClick", "wait 1");
        }

        private static void TapTool(int toolId)
        {
            // Tap finds the first active ToolElementView whose tool has this id and taps it by its
            // 1-based index. If none is active, it fails with a "no active" message.
            TestGame.Tap<ToolElementView>(x => x.UserTool.ToolId == toolId, "OnToolButtonClick");
        }

        [Fact]
        public void J26_ReadingANewToolClearsItsNotices()
        {
            Start();
            // Forcing the next diner level from the option panel should make new tools available,
            // which turns on the HUD's new-tool notice asserted next.
            TestGame.Run("tap HUDView.OnOptionButtonClick", "wait 1", "tap OptionPanelView.OnForceNextDinerLevelButtonClick", "tap OptionPanelView.OnCloseButtonClick");
            Assert.True(Views.HUDView.NewToolNotice.activeSelf);
            OpenTools();
            // Opening the Pot spot's list must show Copper Pot but not Star Pan. This proves each
            // tool-type button filters the tools to its own type.
            TestGame.Tap<ToolButtonElementView>(x => x.UserToolSpot.ToolType == "Pot", "OnToolButtonClick");
            Assert.Contains("Copper Pot", TestGame.Screen());
            Assert.DoesNotContain("Star Pan", TestGame.Screen());
            TestGame.Tap<ToolButtonElementView>(x => x.UserToolSpot.ToolType == "Pan", "OnToolButtonClick");
            Assert.Contains("Star Pan", TestGame.Screen());
            // Tapping tool 105 reads it. That must clear its IsNew flag, the HUD notice and the
            // Pan button's new icon together, as the next three asserts check.
            TapTool(105);
            Assert.False(TestGame.Service.UserToolDict[105].IsNew);
            Assert.False(Views.HUDView.NewToolNotice.activeSelf);
            Assert.False(TestGame.Active<ToolButtonElementView>().Single(x => x.UserToolSpot.ToolType == "Pan").NewIcon.gameObject.activeSelf);
        }

        [Fact]
        public void J27_BuyingAToolSpendsItsCoins()
        {
            Start();
            OpenTools();
            TapTool(102);
            // Tapping a locked tool opens the buy panel. Buying it must close the panel, unlock
            // the tool and leave the user at 500 coins.
            Assert.Contains("[BuyToolPanelView]", TestGame.Screen());
            TestGame.Run("tap BuyToolPanelView.OnBuyButtonClick", "wait 1");
            Assert.Equal(500, TestGame.Service.UserData.UserCoin);
            Assert.True(TestGame.Service.UserToolDict[102].IsUnlocked);
            Assert.DoesNotContain("[BuyToolPanelView]", TestGame.Screen());
        }

        [Fact]
        public void ToolPriceAndLevelChecks()
        {
            Start();
            OpenTools();
            TapTool(105);
            // Tool 105 is level-gated: the buy button is hidden and the screen names the level
            // needed instead.
            Assert.False(Views.BuyToolPanelView.BuyButton.gameObject.activeSelf);
            Assert.Contains("Reach level 2", TestGame.Screen());
            // The buy panel has to be closed with "back" before another tool can be tapped.
            TestGame.Run("back");
            TapTool(103);
            Assert.True(Views.BuyToolPanelView.BuyButton.gameObject.activeSelf);
            // Tool 103's buy button is visible but disabled. This is a separate case from the
            // hidden button of a level-gated tool.
            Assert.False(Views.BuyToolPanelView.BuyButton.enabled);
            TestGame.Run("back");
            TapTool(104);
            TestGame.Run("tap BuyToolPanelView.OnBuyButtonClick", "wait 1");
            // Tool 104 is paid in gems. Tapping buy without enough gems opens the not-enough-gem
            // panel, keeps the tool locked and leaves gems at 50. The later gem sums start from
            // that 50.
            Assert.Contains("[NotEnoughGemPanelView]", TestGame.Screen());
            Assert.False(TestGame.Service.UserToolDict[104].IsUnlocked);
            Assert.Equal(50, TestGame.Service.UserData.UserGem);
        }

        [Fact]
        public void J28_UpgradingASkillUntilItIsMaxed()
        {
            Start();
            TestGame.Run("tap HUDView.OnPlayerSkillButtonClick");
            // Two passes: each reopens skill 1 and upgrades it once. The expected label "Lv. i+1"
            // runs one ahead of the current Level (0 then 1).
            for (int i = 0; i < 2; i++)
            {
                TestGame.Tap<PlayerSkillElementView>(x => x.UserPlayerSkill.PlayerSkillId == 1, "OnSelectButtonClick");
                TestGame.Run("wait 1");
                Assert.Contains("Lv. " + (i + 1), TestGame.Screen());
                TestGame.Run("tap PlayerSkillPanelView.OnUpgradeButtonClick");
            }
            var skill = TestGame.Service.UserPlayerSkillDict[1];
            Assert.Equal(2, skill.Level);
            // A null NextPlayerSkillLevel marks the top level. The panel then hides its upgrade
            // container, and the screen still shows the skill's effect text.
            Assert.Null(skill.NextPlayerSkillLevel);
            Assert.Equal(600, TestGame.Service.UserData.UserCoin);
            TestGame.Tap<PlayerSkillElementView>(x => x.UserPlayerSkill.PlayerSkillId == 1, "OnSelectButtonClick");
            TestGame.Run("wait 1");
            Assert.False(Views.PlayerSkillPanelView.UpgradeContainer.activeSelf);
            Assert.Contains("Cooking takes 10% less time.", TestGame.Screen());
        }

        [Fact]
        public void SkillLevelsFollowTheirRowsAndPrices()
        {
            Start();
            var service = TestGame.Service;
            TestGame.Run("tap HUDView.OnPlayerSkillButtonClick");
            TestGame.Tap<PlayerSkillElementView>(x => x.UserPlayerSkill.PlayerSkillId == 2, "OnSelectButtonClick");
            TestGame.Run("wait 1", "tap PlayerSkillPanelView.OnUpgradeButtonClick");
            // Skill 2's upgrade is paid in gems the user lacks, so the not-enough-gem panel opens
            // and the skill stays at level 0.
            Assert.Contains("[NotEnoughGemPanelView]", TestGame.Screen());
            Assert.Equal(0, service.UserPlayerSkillDict[2].Level);
            var coinSkill = service.UserPlayerSkillDict[3];
            // No new skill is flagged until DinerLevelUp. Upgrading skill 3 afterwards clears the
            // flag, so a level-up is what opens a skill to upgrading.
            Assert.False(service.HasNewPlayerSkill());
            service.DinerLevelUp();
            Assert.True(service.HasNewPlayerSkill());
            int coins = service.UserData.UserCoin;
            service.UpgradePlayerSkill(coinSkill);
            Assert.Equal(1, coinSkill.Level);
            Assert.Equal(2, coinSkill.NextPlayerSkillLevel.Level);
            // Skill 3's first upgrade costs 200 coins. Its next level then becomes 2.
            Assert.Equal(coins - 200, service.UserData.UserCoin);
            Assert.False(service.HasNewPlayerSkill());
        }

        [Fact]
        public void J29_ABoosterBuffShowsOnTheHudAndRunsDown()
        {
            Start();
            TestGame.Run("tap HUDView.OnBoosterButtonClick");
            // The booster is picked by its displayed name, not by id. Buying it takes the user
            // from 50 to 30 gems and shows the earn panel.
            TestGame.Tap<BoosterElementView>(x => x.StoreProductNameText.text == "Double Ingredients", "OnBuyButtonClick");
            TestGame.Run("tap BuyBoosterPanelView.OnBuyButtonClick", "wait 1");
            Assert.Equal(30, TestGame.Service.UserData.UserGem);
            Assert.Contains("[EarnPanelView]", TestGame.Screen());
            var buff = TestGame.Active<HUDBuffElementView>().Single();
            Assert.Equal(2, buff.UserBuff.BuffId);
            TestGame.Run("wait 60");
            // After 60 waited seconds of a 3600-second buff, the remaining time is about 3540. The
            // range leaves a few seconds of slack for how the host ticks its clock.
            Assert.InRange(buff.UserBuff.RemainTime, 3530, 3545);
            Assert.Contains("Double gacha ingredients for 58 min.", TestGame.Screen());
            TestGame.Run("wait 3600");
            // Waiting a further 3600 seconds runs the buff out, and its HUD element goes away.
            Assert.Empty(TestGame.Active<HUDBuffElementView>());
        }

        [Fact]
        public void J30_J31_EquippingAndBuyingDecorationsInEditMode()
        {
            Start();
            TestGame.Run("tap HUDView.OnEditButtonClick", "wait 1", "tap MapView.OnDecorationSpotClick KitchenBackground");
            Assert.Contains("Cozy Kitchen", TestGame.Screen());
            // The spot object is fetched once and read again after each change. This shows that
            // buying and equipping update this same instance.
            var spot = TestGame.Service.GetUserCustomizationSpot("KitchenBackground");
            TestGame.Tap<DecorationElementView>(x => x.UserCustomization.CustomizationId == 402, "OnDecorationButtonClick");
            TestGame.Run("tap BuyCustomizationPanelView.OnBuyButtonClick");
            Assert.Equal(600, TestGame.Service.UserData.UserCoin);
            // Buying decoration 402 also equips it on the spot, and coins end at 600.
            Assert.Equal(402, spot.CustomizationId);
            TestGame.Tap<DecorationElementView>(x => x.UserCustomization.CustomizationId == 1701, "OnDecorationButtonClick");
            // Decoration 1701 is gated to level 5: the buy panel shows the lock text and hides its
            // buy button.
            Assert.Contains("LockedText: Reach level 5", TestGame.Screen());
            Assert.False(Views.BuyCustomizationPanelView.BuyButton.gameObject.activeSelf);
            TestGame.Run("tap BuyCustomizationPanelView.OnCloseButtonClick", "wait 1");
            // Decoration 401 is already owned, so tapping it equips it directly without a buy
            // panel.
            TestGame.Tap<DecorationElementView>(x => x.UserCustomization.CustomizationId == 401, "OnDecorationButtonClick");
            Assert.Equal(401, spot.CustomizationId);
            Assert.Equal(401, TestGame.Service.GetUserCustomizationSpot("KitchenBackground").Customization.CustomizationId);
            // The previous button moves the panel to another spot type. One of that type's
            // decorations, 502, carries the skill icon.
            TestGame.Run("tap DecorationPanelView.OnPrevButtonClick");
            Assert.True(TestGame.Active<DecorationElementView>().Single(x => x.UserCustomization.CustomizationId == 502).SkillIcon.activeSelf);
        }

        [Fact]
        public void J32_PreviewAndChangeTheOutfit()
        {
            Start();
            TestGame.Run("tap HUDView.OnEditButtonClick", "wait 1", "tap MapView.OnPlayerClick", "tap PlayerCustomizationPanelView.OnTypeButtonClick PlayerBody");
            Assert.Contains("Chef Jacket", TestGame.Screen());
            // The next button previews the following outfit before it is owned. The panel's buy
            // button is then visible.
            TestGame.Run("tap PlayerCustomizationPanelView.OnNextButtonClick");
            Assert.Contains("Striped Apron", TestGame.Screen());
            var panel = Views.PlayerCustomizationPanelView;
            Assert.True(panel.BuyButton.gameObject.activeSelf);
            // Buying equips the outfit (202). Stepping back and tapping equip restores 201 with no
            // purchase, since it is already owned.
            TestGame.Run("tap PlayerCustomizationPanelView.OnBuyButtonClick", "tap BuyCustomizationPanelView.OnBuyButtonClick");
            Assert.Equal(202, TestGame.Service.GetUserCustomizationSpot("PlayerBody").CustomizationId);
            Assert.True(panel.EquippedContainer.activeSelf);
            TestGame.Run("tap PlayerCustomizationPanelView.OnPrevButtonClick", "tap PlayerCustomizationPanelView.OnEquipButtonClick");
            Assert.Equal(201, TestGame.Service.GetUserCustomizationSpot("PlayerBody").CustomizationId);
        }

        [Fact]
        public void CustomizationPriceLevelAndTriggerEventRules()
        {
            Start();
            var service = TestGame.Service;
            TestGame.Run("tap HUDView.OnEditButtonClick", "wait 1", "tap MapView.OnDecorationSpotClick KitchenTable");
            TestGame.Tap<DecorationElementView>(x => x.UserCustomization.CustomizationId == 502, "OnDecorationButtonClick");
            TestGame.Run("tap BuyCustomizationPanelView.OnBuyButtonClick");
            Assert.Contains("[NotEnoughGemPanelView]", TestGame.Screen());
            Assert.False(service.GetUserCustomization(502).IsUnlocked);
            // Init is called directly to show decoration 1101 in the buy panel, and the buy button
            // must stay hidden for it.
            Views.BuyCustomizationPanelView.Init(service.GetUserCustomization(1101));
            Assert.False(Views.BuyCustomizationPanelView.BuyButton.gameObject.activeSelf);
            // Called directly rather than through the host. Stepping next from KitchenTable lands
            // on KitchenBackground.
            Views.DecorationPanelView.OnNextButtonClick();
            Assert.Equal("KitchenBackground", Views.DecorationPanelView.UserCustomizationSpot.CustomizationType);
            TestGame.Service.DinerLevelUp();
            Assert.False(service.HasNewCustomization("KitchenWindow"));
            Views.DecorationPanelView.Init("KitchenWindow");
            // Even after a level-up, Festival Window (1002) is neither listed nor flagged new. It
            // appears only once UnlockUserCustomization is called with true, which also sets the
            // new flag for KitchenWindow.
            Assert.DoesNotContain("Festival Window", TestGame.Screen());
            service.UnlockUserCustomization(service.GetUserCustomization(1002), true);
            Assert.True(service.HasNewCustomization("KitchenWindow"));
            Views.DecorationPanelView.Init("KitchenWindow");
            Assert.Contains("Festival Window", TestGame.Screen());
        }

        [Fact]
        public void J33_CollectingAnAchievementRewardOnceReached()
        {
            Start();
            var service = TestGame.Service;
            Assert.False(service.UserData.HasAchievementReward);
            TestGame.Run("tap HUDView.OnEditButtonClick", "wait 1", "tap MapView.OnDecorationSpotClick KitchenBackground");
            TestGame.Tap<DecorationElementView>(x => x.UserCustomization.CustomizationId == 402, "OnDecorationButtonClick");
            // Buying one decoration and leaving edit mode must light the HUD's achievement notice.
            // The UnlockCustomization achievement has then reached its first level.
            TestGame.Run("tap BuyCustomizationPanelView.OnBuyButtonClick", "tap DecorationPanelView.OnBackButtonClick", "tap HUDView.OnCloseEditMenuButtonClick");
            Assert.True(Views.HUDView.AchievementNotice.activeSelf);
            TestGame.Run("tap HUDView.OnAchievementButtonClick", "wait 1");
            Assert.Contains("Own 1 new decoration or outfit.", TestGame.Screen());
            TestGame.Tap<AchievementElementView>(x => x.UserAchievement.AchievementType == "UnlockCustomization", "OnCollectButtonClick");
            // The first-level reward is 5 gems (50 + 5). The panel then shows 1/3 progress and the
            // HUD notice clears.
            Assert.Equal(55, service.UserData.UserGem);
            Assert.Contains("[EarnPanelView]", TestGame.Screen());
            Assert.False(Views.HUDView.AchievementNotice.activeSelf);
            Assert.Contains("1/3", TestGame.Screen());
            TestGame.Run("tap AchievementPanelView.OnSocialAchievementButtonClick");
            // The social button is checked through SocialService's AchievementsShown counter,
            // which must read 1 after one tap.
            Assert.Equal(1, SC.Resolve<Stores.SocialService>().AchievementsShown);
        }

        [Fact]
        public void AchievementLevelsStopAtTheTop()
        {
            Start();
            var service = TestGame.Service;
            var video = service.UserAchievementList.Single(x => x.AchievementType == "WatchVideo");
            // An amount of 20 is enough for all three levels of WatchVideo. The loop collects each
            // level in turn, and Level follows 1, 2, 3.
            service.UpdateAchievementAmount("WatchVideo", 20);
            for (int level = 1; level <= 3; level++)
            {
                Assert.True(service.CanCollectUserAchievementReward(video));
                service.CollectUserAchievementReward(video);
                Assert.Equal(level, video.Level);
            }
            Assert.Equal(3, video.Achievement.Level);
            // At the achievement's top level (3), nothing more can be collected and
            // HasAchievementReward is false. The gems add the 5, 10 and 15 rewards to the starting
            // 50, giving 80.
            Assert.False(service.CanCollectUserAchievementReward(video));
            Assert.False(service.UserData.HasAchievementReward);
            Assert.Equal(50 + 5 + 10 + 15, service.UserData.UserGem);
        }

        [Fact]
        public void J5_ProfileShowsThePlayerAndRenames()
        {
            Start();
            TestGame.Run("tap HUDView.OnOptionButtonClick", "wait 1", "tap OptionPanelView.OnProfileButtonClick");
            string screen = TestGame.Screen();
            Assert.Contains("ChefTitleText: Kitchen Helper", screen);
            Assert.Contains("PlayerNameText: Ann", screen);
            int owned = TestGame.Service.UserCustomizationDict.Values.Count(x => x.IsUnlocked);
            Assert.Contains("CustomizationCollectionText: " + owned + "/" + TestGame.Service.UserCustomizationDict.Count, screen);
            // A name of spaces only must leave the confirm button disabled.
            TestGame.Run("tap ProfilePanelView.OnOpenEditContainerClick", "wait 1", "type ProfilePanelView.EditPlayerNameText    ");
            var profile = Views.ProfilePanelView;
            Assert.False(profile.ConfirmButton.enabled);
            // The entered "  Bea " is saved as "Bea", so surrounding spaces are trimmed before the
            // name is stored and shown.
            TestGame.Run("type ProfilePanelView.EditPlayerNameText  Bea ", "tap ProfilePanelView.OnConfirmButtonClick");
            Assert.Equal("Bea", TestGame.Service.UserData.Name);
            Assert.Contains("PlayerNameText: Bea", TestGame.Screen());
        }
    }
}

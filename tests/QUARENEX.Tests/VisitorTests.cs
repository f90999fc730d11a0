/*
 * Issue 7 through the host: the visiting npc and its intro, trigger events, the food quiz, the chef
 * challenge and the diner level-up, tapped as a player would, then the rules behind them (what can
 * start at a level, each option's output, completing the challenge and what the new level brings).
 */
using System.Linq;
using Melsatra;
using Melsatra.Data;
using QUARENEX.Business;
using QUARENEX.Managers;
using QUARENEX.Views;
using UnityEngine;
using Xunit;

namespace QUARENEX.Tests
{
    public class VisitorTests
    {
        private static ViewManager Views => SC.Resolve<ViewManager>();

        private static bool Open(BasePanelView panel) => panel.gameObject.activeSelf;

        /// Waits out the visitor's countdown and the intro's typing.
        private static void AwaitVisitor()
        {
            // The two waits add up to 910 seconds. J34 first waits 800 seconds with no visitor, so
            // in that test the visitor has arrived by 1710 seconds.
            TestGame.Run("wait 900", "wait 10");
        }

        private static void Cook(int spot, bool withMagicPowder)
        {
            // The spot's popover is tapped with the argument false, then the listed ingredient
            // buttons. The magic powder button is optional, and start begins the cook.
            TestGame.Tap<CookSpotPopoverView>(x => x.UserCookSpot.Spot == spot, "OnPopoverClick false");
            TestGame.Run("tap GachaRecipePanelView.OnIngredientButtonClick 1",
                "tap GachaRecipePanelView.OnIngredientButtonClick 2", "tap GachaRecipePanelView.OnIngredientButtonClick 2");
            if (withMagicPowder)
            {
                TestGame.Run("tap GachaRecipePanelView.OnMagicPowderButtonClick");
            }
            TestGame.Run("tap GachaRecipePanelView.OnStartButtonClick", "wait 1");
        }

        /// Collects the spot and serves every dish.
        private static void CollectAndServe(int spot)
        {
            TestGame.Tap<CookSpotPopoverView>(x => x.UserCookSpot.Spot == spot, "OnPopoverClick false");
            TestGame.Run("wait 20");
            // Serves while the result panel stays open, up to six times. The cap stops the loop if
            // the panel never closes.
            for (int i = 0; i < 6 && Open(Views.GachaRecipeResultPanelView); i++)
            {
                TestGame.Run("tap GachaRecipeResultPanelView.OnServeButtonClick", "wait 5");
            }
            TestGame.Run("wait 5");
        }

        [Fact]
        public void J34_TheVisitorArrivesAndTappingItOpensItsEvent()
        {
            TestGame.StartPlayed();
            // After 800 seconds no visitor has come yet. The following 910 seconds must bring one.
            TestGame.Run("wait 800");
            Assert.Null(TestGame.Service.UserData.CurrentNpc);
            AwaitVisitor();
            Assert.NotNull(TestGame.Service.UserData.CurrentNpc);
            TestGame.Run("tap NpcIntroPanelView.OnConfirmButtonClick", "wait 3");
            Assert.True(Views.HUDView.NpcButton.gameObject.activeSelf);
            TestGame.Run("tap HUDView.OnNpcButtonClick", "wait 3");
            Assert.True(Open(Views.TriggerEventPanelView));
            // The event panel names the visitor using the NpcName text looked up by CurrentNpcId.
            Assert.Contains("NpcNameText: " + TestGame.Service.GetOtherText("NpcName", TestGame.Service.UserData.CurrentNpcId), TestGame.Screen());
        }

        [Fact]
        public void J35_PlayingAnEventPaysTheChosenOutcomeAndTheVisitorLeaves()
        {
            TestGame.StartPlayed();
            AwaitVisitor();
            TestGame.Run("tap NpcIntroPanelView.OnConfirmButtonClick", "wait 3", "tap HUDView.OnNpcButtonClick", "wait 3");
            int npcId = TestGame.Service.UserData.CurrentNpcId;
            int coins = TestGame.Service.UserData.UserCoin;
            // Option 0 is picked and confirmed. Its reward depends on which visitor came: visitor
            // 1 pays 200 coins, the other raises ingredient 1 from 3 to 5.
            TestGame.Run("tap TriggerEventPanelView.OnOptionButtonClick 0", "tap TriggerEventPanelView.OnConfirmButtonClick", "wait 1");
            string screen = TestGame.Screen();
            Assert.Contains("ResultTitleText: Great!", screen);
            Assert.Contains("CollectButtonText: Collect", screen);
            TestGame.Run("tap TriggerEventResultPanelView.OnCollectButtonClick", "wait 3");
            Assert.False(Open(Views.TriggerEventPanelView));
            Assert.False(Open(Views.TriggerEventResultPanelView));
            Assert.True(Views.IsKitchenMap());
            if (npcId == 1)
            {
                Assert.Equal(coins + 200, TestGame.Service.UserData.UserCoin);
            }
            else
            {
                Assert.Equal(3 + 2, TestGame.Service.GetUserIngredient(1).Quantity);
            }
            // Collecting the result ends the visit: CurrentNpc is cleared, the HUD's npc button is
            // hidden and the kitchen map is back.
            Assert.Null(TestGame.Service.UserData.CurrentNpc);
            Assert.False(Views.HUDView.NpcButton.gameObject.activeSelf);
        }

        [Fact]
        public void J36_TheFoodQuizScoresTheServedDishAndPays()
        {
            string dataDir = TestGame.StartPlayed();
            // Unlocking recipes 1 and 2 and forcing visitor 1 meet what CanStartFoodQuiz needs for
            // that visitor, as the rules test below shows.
            TestGame.Service.GetUserRecipe(1).IsUnlocked = true;
            TestGame.Service.GetUserRecipe(2).IsUnlocked = true;
            TestGame.Service.ForceUpdateCurrentNpc(1);
            // The state is committed before the SQL edit. NpcFoodQuizChance is set to 1 so the
            // visit should pick the quiz over an event, and Start on the same folder reloads both.
            TestGame.Service.CommitDatabase();
            IDataAccessObjectExtensionMethods.Connection.Execute("UPDATE general_config SET value = 1 WHERE key = 'NpcFoodQuizChance'");
            TestGame.Start(dataDir);
            int coins = TestGame.Service.UserData.UserCoin;
            TestGame.Run("tap HUDView.OnNpcButtonClick", "back");
            Assert.True(Open(Views.FoodQuizPanelView));
            Assert.Contains("NpcNameText: Chef Mentor", TestGame.Screen());
            TestGame.Run("tap FoodQuizPanelView.OnDishButtonClick 0", "wait 5");
            string screen = TestGame.Screen();
            // Whichever dish is served, one of the two titles appears. Either way the visitor pays
            // at least 50 coins and leaves.
            Assert.True(screen.Contains("ResultTitleText: Perfect match!") || screen.Contains("ResultTitleText: Not quite what I wanted."), screen);
            TestGame.Run("tap FoodQuizResultPanelView.OnConfirmButtonClick");
            Assert.False(Open(Views.FoodQuizResultPanelView));
            Assert.True(TestGame.Service.UserData.UserCoin >= coins + 50);
            Assert.Null(TestGame.Service.UserData.CurrentNpc);
        }

        [Fact]
        public void J37_ANewVisitorIsIntroducedOnlyOnItsFirstArrival()
        {
            TestGame.StartPlayed();
            AwaitVisitor();
            int npcId = TestGame.Service.UserData.CurrentNpcId;
            Assert.True(Open(Views.NpcIntroPanelView));
            // The intro bubble text comes from the UI text key "Npc" + id + "IntroBubbleText",
            // e.g. Npc1IntroBubbleText.
            Assert.Contains("TopBubbleText: " + TestGame.Service.GetUIText("Npc" + npcId + "IntroBubbleText"), TestGame.Screen());
            TestGame.Run("tap NpcIntroPanelView.OnConfirmButtonClick", "wait 3");
            Assert.False(Open(Views.NpcIntroPanelView));
            Assert.True(TestGame.Service.HasMetNpc(npcId));
            // Clearing the visitor with 0 and bringing the same one back checks that a met visitor
            // skips the intro.
            TestGame.Service.ForceUpdateCurrentNpc(0);
            TestGame.Service.ForceUpdateCurrentNpc(npcId);
            TestGame.Run("wait 1");
            Assert.False(Open(Views.NpcIntroPanelView));
        }

        [Fact]
        public void J38_TheChallengeOpensThroughItsBubbleAndATileExplainsItsRequirement()
        {
            TestGame.StartPlayed();
            TestGame.Run("tap HUDView.OnChefChallengeButtonClick", "wait 5");
            // The first challenge tap shows the bubble and sets ChefChallengeBubbleShown. The
            // second tap opens the panel straight away.
            Assert.True(Views.ChefChallengeBubbleView.gameObject.activeSelf);
            Assert.True(TestGame.Service.UserData.ChefChallengeBubbleShown);
            TestGame.Run("tap ChefChallengeBubbleView.OnContinueButtonClick", "wait 2");
            Assert.True(Open(Views.ChefChallengePanelView));
            string screen = TestGame.Screen();
            Assert.Contains("ChefChallengeTitleText: Challenge for diner level 2", screen);
            Assert.Contains("TopText: New dish", screen);
            // ChefChallengeElementView#1 is the first active challenge element, counted from 1 by
            // the host.
            TestGame.Run("tap ChefChallengeElementView#1.OnRecipeButtonClick");
            Assert.Contains("DescriptionText: Cook a dish you have never cooked before.", TestGame.Screen());
            TestGame.Run("tap ChefChallengeRecipeDetailPanelView.OnCloseButtonClick", "tap ChefChallengePanelView.OnCloseButtonClick", "wait 2");
            TestGame.Run("tap HUDView.OnChefChallengeButtonClick", "wait 2");
            Assert.False(Views.ChefChallengeBubbleView.gameObject.activeSelf);
            Assert.True(Open(Views.ChefChallengePanelView));
            // The bubble button is tapped twice: once without text animation at normal speed, once
            // animating with Time.timeScale at 0. The bubble must close both times.
            foreach (bool animate in new[] { false, true })
            {
                Views.ChefChallengeBubbleView.AnimateBubbleText = animate;
                Time.timeScale = animate ? 0f : 1f;
                TestGame.Run("tap ChefChallengePanelView.OnChallengeBubbleButtonClick", "wait 5", "tap ChefChallengeBubbleView.OnContinueButtonClick", "wait 2");
                Assert.False(Views.ChefChallengeBubbleView.gameObject.activeSelf);
            }
        }

        [Fact]
        public void J39_ServingTheChallengeDishesLevelsTheDinerUp()
        {
            TestGame.StartPlayed();
            // One extra magic powder and one each of ingredients 1 and 2 are granted, presumably
            // to cover the second cook, which uses powder.
            TestGame.Service.EarnMagicPowder(1);
            TestGame.Service.EarnIngredient(2, 1);
            TestGame.Service.EarnIngredient(1, 1);
            int coins = TestGame.Service.UserData.UserCoin;
            Cook(1, false);
            TestGame.Run("wait 60");
            CollectAndServe(1);
            // The first served dish completes a challenge slot, and the challenge panel opens. It
            // must be closed before cooking again.
            Assert.True(Open(Views.ChefChallengePanelView));
            TestGame.Run("tap ChefChallengePanelView.OnCloseButtonClick", "wait 2");
            Cook(1, true);
            TestGame.Run("wait 60");
            CollectAndServe(1);
            // After the second, powdered dish, the challenge can be completed. The panel still
            // shows diner level 2 before the level-up.
            Assert.True(TestGame.Service.CanCompleteChefChallenge());
            TestGame.Run("wait 5");
            Assert.Contains("DinerLevelText: 2", TestGame.Screen());
            TestGame.Run("tap ChefChallengePanelView.OnCompleteButtonClick", "wait 3");
            // Tapping complete shows the transition overlay, and after 60 seconds the level-up
            // panel. DinerLevel is then 2.
            Assert.True(Open(Views.ChefChallengeTransitionOverlayView));
            TestGame.Run("wait 60");
            Assert.True(Open(Views.DinerLevelUpPanelView));
            Assert.Equal(2, TestGame.Service.UserData.DinerLevel);
            Assert.Contains("DinerLevelText: 2", TestGame.Screen());
            TestGame.Run("tap DinerLevelUpPanelView.OnConfirmButtonClick");
            Assert.False(TestGame.Service.UserData.ShowDinerLevelUp);
            // Confirming clears ShowDinerLevelUp, and the new challenge starts at 0/3 progress.
            Assert.Contains("ChefChallengeProgressText: 0/3", TestGame.Screen());
            Assert.True(TestGame.Service.UserData.UserGem >= 50 + 5);
        }

        [Fact]
        public void EventsAndQuizzesStartOnlyInTheirLevelsAndWhenAffordable()
        {
            TestGame.StartPlayed();
            var service = TestGame.Service;
            // At diner level 1 the random visitor event is always event 1. Event 3 cannot be
            // triggered yet.
            Assert.Equal(1, service.GetRandomTriggerEvent("Npc", 1).TriggerEventId);
            Assert.False(service.CanTriggerEvent(service.GetTriggerEvent(3)));
            service.ForceUpdateCurrentNpc(1);
            // Visitor 1's quiz needs recipes 1 and 2 unlocked. Visitor 2's quiz also needs the
            // next diner level and recipe 3.
            Assert.False(service.CanStartFoodQuiz());
            service.GetUserRecipe(1).IsUnlocked = true;
            service.GetUserRecipe(2).IsUnlocked = true;
            Assert.True(service.CanStartFoodQuiz());
            service.ForceUpdateCurrentNpc(2);
            Assert.False(service.CanStartFoodQuiz());
            service.DinerLevelUp();
            service.GetUserRecipe(3).IsUnlocked = true;
            Assert.True(service.CanStartFoodQuiz());
            // At level 2, event 3 needs 100 coins: 99 fails and exactly 100 passes. Option 1 then
            // spends all 100, leaving 0.
            service.UserData.UserCoin = 99;
            Assert.False(service.CanTriggerEvent(service.GetTriggerEvent(3)));
            service.UserData.UserCoin = 100;
            Assert.True(service.CanTriggerEvent(service.GetTriggerEvent(3)));
            service.ApplyTriggerEventOption(service.GetTriggerEventOptionList(3)[1], 0);
            Assert.Equal(0, service.UserData.UserCoin);
        }

        [Fact]
        public void EachOptionOutputChangesWhatItNames()
        {
            TestGame.StartPlayed();
            var service = TestGame.Service;
            var data = service.UserData;
            service.DinerLevelUp();
            data.UserCoin = 1000;
            int gem = data.UserGem, cash = data.UserCash, meat = service.GetUserIngredient(1).Quantity, refresh = data.ShopBuyRefreshRemainTime;
            int cookTime = service.GetUserToolGachaTime(service.UserToolDict[101]);
            var slot = service.UserShopSlotList.First(x => x.ShopBuyConfig != null && x.ShopBuyConfig.UnlockType == "Coin");
            int price = slot.ShopBuyConfig.UnlockRequireAmount;
            // Every option of events 1 to 4 is applied, each with its own OutputReferenceId as the
            // argument. The asserts after the loop check the combined effect.
            foreach (var option in new[] { 1, 2, 3, 4 }.SelectMany(service.GetTriggerEventOptionList))
            {
                service.ApplyTriggerEventOption(option, option.OutputReferenceId);
            }
            // The coin total nets one +200 option against three −100 options: 1000 + 200 − 300 =
            // 900.
            Assert.Equal(1000 + 200 - 3 * 100, data.UserCoin);
            Assert.Equal(gem + 5, data.UserGem);
            Assert.Equal(cash + 3, data.UserCash);
            Assert.Equal(meat + 2, service.GetUserIngredient(1).Quantity);
            Assert.True(service.GetUserCustomization(1002).IsUnlocked);
            // The shop refresh time must be unchanged after all the options.
            Assert.Equal(refresh, data.ShopBuyRefreshRemainTime);
            // The expected cook time is the old time plus 60 seconds, scaled by 0.75 and rounded.
            // For example, 120 gives (120 + 60) × 0.75 = 135.
            Assert.Equal((int)System.Math.Round((cookTime + 60) * 0.75f), service.GetUserToolGachaTime(service.UserToolDict[101]));
            Assert.Equal(600, service.UserBuffList.First(x => x.Buff.BuffType == "AutoMagicPowder").RemainTime);
            Assert.Equal(3600, service.UserBuffList.First(x => x.Buff.BuffType == "DecreaseShopPrice").RemainTime);
            // DecreaseShopPrice cuts the coin slot's price to 90%, rounded. For example, 150
            // becomes 135, and BuyIngredient charges that reduced price.
            Assert.Equal((int)System.Math.Round(price * 0.9f), slot.ShopBuyConfig.UnlockRequireAmount);
            int coins = data.UserCoin;
            service.BuyIngredient(slot);
            Assert.Equal(coins - slot.ShopBuyConfig.UnlockRequireAmount, data.UserCoin);
            int powder = data.UserMagicPowder;
            var spot = service.UserCookSpotList.First(x => x.Spot == 1);
            // Started with false for magic powder, the cook still ends up powdered while the
            // powder count stays the same. This is the AutoMagicPowder buff's effect.
            service.StartUserCookSpot(spot, service.GetUserToolSpot("Pan"), service.GetIngredient(1), service.GetIngredient(2), false);
            Assert.True(spot.WithMagicPowder);
            Assert.Equal(powder, data.UserMagicPowder);
        }

        [Fact]
        public void CompletingTheChallengeLevelsUpOncePaysOnceAndSetsTheNextChallenge()
        {
            TestGame.StartPlayed();
            var service = TestGame.Service;
            // With the slots still incomplete, completing the challenge leaves the diner at level
            // 1.
            service.CompleteChefChallenge();
            Assert.Equal(1, service.UserData.DinerLevel);
            foreach (var slot in service.UserChefChallengeRecipeList)
            {
                slot.Completed = true;
            }
            int coins = service.UserData.UserCoin, gems = service.UserData.UserGem;
            // The bubble flag is set here so that completing the challenge is shown to reset it.
            service.UpdateChefChallengeBubbleShown();
            service.CompleteChefChallenge();
            // The second call after completion must not level up or pay again. The rewards stay at
            // 500 coins and 5 gems.
            service.CompleteChefChallenge();
            Assert.Equal(2, service.UserData.DinerLevel);
            Assert.Equal(coins + 500, service.UserData.UserCoin);
            Assert.Equal(gems + 5, service.UserData.UserGem);
            Assert.True(service.UserData.ShowDinerLevelUp);
            Assert.False(service.UserData.ChefChallengeBubbleShown);
            Assert.True(service.HasNewTool("Pan"));
            var next = service.UserChefChallengeRecipeList.OrderBy(x => x.Slot).ToList();
            // The next challenge's slots, in slot order, are SpecificDish on recipe 12, ShinyDish
            // and RandomOwnedDish on a chosen recipe. All three start incomplete.
            Assert.Equal(new[] { "SpecificDish", "ShinyDish", "RandomOwnedDish" }, next.Select(x => x.ChefChallengeRecipe.ChefChallengeType));
            Assert.True(next.All(x => !x.Completed));
            Assert.Equal(12, next[0].RecipeId);
            Assert.True(next[2].RecipeId > 0);
            Assert.Equal(3600, next[0].ShowHintRemainTime);
            // Each UpdateSecond ticks one second. After 3600 ticks the SpecificDish hint countdown
            // ends, and recipe 12 shows its hint.
            for (int i = 0; i < 3600; i++)
            {
                service.UpdateSecond();
            }
            Assert.True(service.GetUserRecipe(12).ShowHint);
        }
    }
}

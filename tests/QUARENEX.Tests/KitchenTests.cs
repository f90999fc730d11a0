/*
 * Issue 4 through the host: cooking at a cook spot (ingredients, tool, rush, collect and serve) and
 * the cookbook, tapped as a player would, then the rules behind them (dish rolls, ratings and FV,
 * the rush price, shiny serve coins).
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using QUARENEX.Business;
using QUARENEX.Managers;
using QUARENEX.Views;
using UnityEngine;
using Xunit;

namespace QUARENEX.Tests
{
    public class KitchenTests
    {
        /// <summary>
        /// Looked up in SC on every read instead of being stored, so a test that starts the game
        /// again still reaches the views through the container.
        /// </summary>
        private static ViewManager Views => SC.Resolve<ViewManager>();

        /// <summary>
        /// First throws when no spot has the number, so a wrong spot number fails the test at once
        /// instead of returning null.
        /// </summary>
        private static UserCookSpot Spot(int spot) => TestGame.Service.UserCookSpotList.First(x => x.Spot == spot);

        private static void TapSpot(int spot)
        {
            // The same popover tap serves for opening the cook panel on a free spot, rushing a
            // cooking one (J8) and collecting a finished one (J9), depending on the spot's state.
            TestGame.Tap<CookSpotPopoverView>(x => x.UserCookSpot.Spot == spot, "OnPopoverClick false");
        }

        /// Opens the cook panel of the spot, puts Chicken and Wagyu in the slots and starts the pan.
        private static void Cook(int spot)
        {
            TapSpot(spot);
            // After these taps J6 finds ingredient 1 at 2 and ingredient 2 at 0; the closing "wait
            // 1" takes one second off the new cook's clock.
            TestGame.Run("tap GachaRecipePanelView.OnIngredientButtonClick 1", "tap GachaRecipePanelView.OnIngredientButtonClick 2",
                "tap GachaRecipePanelView.OnIngredientButtonClick 2", "tap GachaRecipePanelView.OnStartButtonClick", "wait 1");
        }

        /// Service-level cook and collect for the rule tests.
        private static List<GachaRecipeData> CookAndCollect(string toolType, int ingredient1, int ingredient2)
        {
            var service = TestGame.Service;
            // One of each ingredient is earned first, so the start never lacks stock however many
            // times the helper has run.
            service.EarnIngredient(ingredient1, 1);
            service.EarnIngredient(ingredient2, 1);
            // Always spot 1, so a cook must be collected before the next call starts one; the last
            // argument is false here, while the challenge test passes true after earning magic
            // powder.
            service.StartUserCookSpot(Spot(1), service.GetUserToolSpot(toolType), service.GetIngredient(ingredient1), service.GetIngredient(ingredient2), false);
            // Rushing ends the cook at once, which lets the collect on the next line run without
            // any wait.
            service.RushUserCookSpot(Spot(1));
            return service.CollectUserCookSpot(Spot(1));
        }

        [Fact]
        public void J6_CookingStartsAtAFreeSpotAndCountsDown()
        {
            TestGame.StartPlayed();
            // Spot 3 opens no cook panel, unlike spot 1 below.
            TapSpot(3);
            Assert.False(Views.GachaRecipePanelView.gameObject.activeSelf);
            Cook(1);
            Assert.False(Views.GachaRecipePanelView.gameObject.activeSelf);
            // Tool 101 is the tool the start put on spot 1.
            Assert.Equal(101, Spot(1).Tool.ToolId);
            Assert.Equal(2, TestGame.Service.GetUserIngredient(1).Quantity);
            Assert.Equal(0, TestGame.Service.GetUserIngredient(2).Quantity);
            TestGame.Run("wait 10");
            // Eleven seconds of waiting in all, one in Cook and ten here, leave 49 seconds on the
            // clock, so this spot's cook starts at 60.
            Assert.Contains("RemainTimeText: 00:00:49", TestGame.Screen());
        }

        [Fact]
        public void TheCookRushAndCollectArrowsFinishInTurn()
        {
            // Start rather than StartPlayed, and IntroDialog2 is finished by hand so that the
            // first arrow of the chain can be seen starting.
            TestGame.Start();
            var service = TestGame.Service;
            service.CheckFinishTutorial("IntroDialog2");
            Assert.True(service.IsTutorialStarted("BubbleCookArrow"));
            service.StartUserCookSpot(Spot(1), service.GetUserToolSpot("Pan"), service.GetIngredient(1), service.GetIngredient(2), false);
            // Each step finishes its own arrow and starts the next: cook, then rush, then collect.
            Assert.True(service.IsTutorialFinished("BubbleCookArrow") && service.IsTutorialStarted("BubbleRushArrow"));
            service.RushUserCookSpot(Spot(1));
            Assert.True(service.IsTutorialFinished("BubbleRushArrow") && service.IsTutorialStarted("BubbleCollectArrow"));
            service.CollectUserCookSpot(Spot(1));
            Assert.True(service.IsTutorialFinished("BubbleCollectArrow"));
        }

        [Fact]
        public void J7_PickingTheToolAndAToolInUseIsNotAvailable()
        {
            TestGame.StartPlayed();
            TestGame.Service.UnlockUserTool(TestGame.Service.UserToolDict[102], true);
            TapSpot(2);
            TestGame.Run("tap GachaRecipePanelView.OnToolButtonClick");
            // Choosing tool 102 closes the list and makes it the tool that GetUserToolSpot("Pan")
            // returns.
            TestGame.Tap<SelectToolElementView>(x => x.UserTool.ToolId == 102, "OnSelectButtonClick");
            Assert.False(Views.SelectToolPanelView.gameObject.activeSelf);
            Assert.Equal(102, TestGame.Service.GetUserToolSpot("Pan").ToolId);
            Assert.Contains("ToolNameText: " + TestGame.Service.GetOtherText("ToolName", 102), TestGame.Screen());
            TestGame.Run("tap GachaRecipePanelView.OnIngredientButtonClick 1", "tap GachaRecipePanelView.OnIngredientButtonClick 2",
                "tap GachaRecipePanelView.OnStartButtonClick");
            // Tool 102 is now cooking at spot 2, so the list opened from spot 1 shows its row as
            // not available, with no select button.
            TapSpot(1);
            TestGame.Run("tap GachaRecipePanelView.OnToolButtonClick");
            var row = TestGame.Active<SelectToolElementView>().First(x => x.UserTool.ToolId == 102);
            Assert.True(row.NotAvailableContainer.activeSelf);
            Assert.False(row.SelectButton.gameObject.activeSelf);
            Assert.Equal(2, TestGame.Active<SelectToolElementView>().Count);
            TestGame.Service.DinerLevelUp();
            // DinerLevelUp adds tool 105; the list is closed and opened again so its rows are
            // built anew.
            TestGame.Run("tap SelectToolPanelView.OnCloseButtonClick", "tap GachaRecipePanelView.OnToolButtonClick");
            // GetComponentsInChildren with true also finds inactive rows, so the row is found
            // whether or not it is shown.
            var newTool = Views.SelectToolPanelView.GetComponentsInChildren<SelectToolElementView>(true).Single(x => x.UserTool.ToolId == 105);
            Assert.True(newTool.NewIcon.activeSelf);
            // Reading the tool clears the row's NewIcon straight away, without reopening the list.
            TestGame.Service.ReadUserTool(newTool.UserTool);
            Assert.False(newTool.NewIcon.activeSelf);
        }

        [Fact]
        public void J8_RushingSpendsTheGemsAndATooSmallPurseDoesNothing()
        {
            TestGame.StartPlayed();
            Cook(1);
            int price = Spot(1).RushGem;
            // Six gems is the price with 59 seconds left, after the one-second wait in Cook.
            Assert.Equal(6, price);
            TestGame.Service.UserData.UserGem = price - 1;
            // One gem short: the tap and wait leave the cook running and the purse untouched.
            TapSpot(1);
            TestGame.Run("wait 5");
            Assert.True(Spot(1).RemainTime > 0);
            Assert.Equal(price - 1, TestGame.Service.UserData.UserGem);
            TestGame.Service.UserData.UserGem = 20;
            TapSpot(1);
            // With 20 gems two taps rush the cook: 20 - 6 = 14 gems remain and the spot moves to
            // Finish.
            TapSpot(1);
            TestGame.Run("wait 5");
            Assert.Equal(0, Spot(1).RemainTime);
            Assert.Equal(20 - price, TestGame.Service.UserData.UserGem);
            Assert.Equal("Finish", Spot(1).ActionType);
        }

        [Fact]
        public void J9_CollectingRevealsTheDishesPaysAndSavesTheNewRecipe()
        {
            // The data folder StartPlayed returns is passed to Start at the end, to reload what
            // was saved.
            string dataDir = TestGame.StartPlayed();
            // Set-up: the diner's challenge is already met, so no dish goes to it and all are served.
            TestGame.Service.UserChefChallengeRecipeList.ForEach(x => x.Completed = true);
            Cook(1);
            // Waiting the full minute finishes the cook without a rush.
            TestGame.Run("wait 60");
            int coins = TestGame.Service.UserData.UserCoin;
            TapSpot(1);
            TestGame.Run("wait 5");
            Assert.True(Views.GachaRecipeResultPanelView.gameObject.activeSelf);
            var mixedGrill = TestGame.Service.GetUserRecipe(2);
            Assert.True(mixedGrill.IsUnlocked);
            // Each of the three dishes pays its serve coin at collect time, so coins rise by three
            // times the serve coin before any serve tap.
            Assert.Equal(coins + 3 * TestGame.Service.GetRecipeServeCoin(2), TestGame.Service.UserData.UserCoin);
            // Collecting takes the tool off the spot: Tool is null and ToolId 0.
            Assert.Null(Spot(1).Tool);
            Assert.Equal(0, Spot(1).ToolId);
            // Fifteen seconds let the result panel reach the first dish's card.
            TestGame.Run("wait 15");
            string screen = TestGame.Screen();
            Assert.Contains("TitleText: New dish!", screen);
            Assert.Contains("RecipeNameText: Mixed Grill", screen);
            Assert.Contains("ServeCoinText: " + TestGame.Service.GetRecipeServeCoin(2), screen);
            // Each round serves a dish and skips its animation; after two the FV bar reads 15/30.
            for (int i = 0; i < 2; i++)
            {
                TestGame.Run("tap GachaRecipeResultPanelView.OnServeButtonClick", "tap GachaRecipeResultPanelView.OnSkipAnimationButtonClick");
            }
            Assert.Contains("FVProgressText: 15/30", TestGame.Screen());
            // The third serve closes the panel after the three-second wait.
            TestGame.Run("tap GachaRecipeResultPanelView.OnServeButtonClick", "wait 3");
            Assert.False(Views.GachaRecipeResultPanelView.gameObject.activeSelf);
            TestGame.Start(dataDir);
            // Reloading from the same folder shows the unlock and the rating of 3 were saved.
            Assert.True(TestGame.Service.GetUserRecipe(2).IsUnlocked);
            Assert.Equal(3, TestGame.Service.GetUserRecipe(2).Rating);
        }

        [Fact]
        public void J10_J11_TheCookbookByToolWithPagesAndProgress()
        {
            TestGame.StartPlayed();
            // One cook of recipe 2, three dishes, before the cookbook opens.
            TestGame.Service.CollectUserCookSpot(CookAndCollectSpot());
            TestGame.Run("tap HUDView.OnRecipeButtonClick", "wait 1");
            string screen = TestGame.Screen();
            Assert.Contains("ToolTypeText: Oven", screen);
            // The Oven entry is listed with its unlock level, 3.
            Assert.Contains("UnlockDinerLevelText: Level 3", screen);
            TestGame.Tap<RecipeIndexElementView>(x => x.ToolTypeText.text == "Pan", "OnSelectButtonClick");
            Assert.Contains("PageText: Page 1/2", TestGame.Screen());
            // Thirteen Pan recipes at twelve a page give two pages: twelve rows, then one.
            Assert.Equal(12, TestGame.Active<RecipeElementView>().Count);
            TestGame.Run("tap RecipePanelView.OnNextButtonClick", "wait 1");
            Assert.Contains("PageText: Page 2/2", TestGame.Screen());
            Assert.Single(TestGame.Active<RecipeElementView>());
            TestGame.Run("tap RecipePanelView.OnProgressButtonClick", "wait 1");
            screen = TestGame.Screen();
            // One of 13 found; a rating of 3 matches recipe 2 after three dishes, as J9 saved it;
            // no shiny dish yet.
            Assert.Contains("RecipeProgressText: 1/13", screen);
            Assert.Contains("RatingProgressText: 3/65", screen);
            Assert.Contains("ShinyRecipeProgressText: 0/13", screen);
        }

        /// Cooks Chicken and Wagyu on the pan at spot 1 and finishes it; the caller collects.
        private static UserCookSpot CookAndCollectSpot()
        {
            var service = TestGame.Service;
            // Unlike CookAndCollect, nothing is earned first, so this relies on the starting stock
            // of ingredients 1 and 2.
            service.StartUserCookSpot(Spot(1), service.GetUserToolSpot("Pan"), service.GetIngredient(1), service.GetIngredient(2), false);
            service.RushUserCookSpot(Spot(1));
            return Spot(1);
        }

        [Fact]
        public void J12_J13_RecipeDetailsMarkReadAndAHintCostsGems()
        {
            TestGame.StartPlayed();
            TestGame.Service.CollectUserCookSpot(CookAndCollectSpot());
            Assert.True(TestGame.Service.GetUserRecipe(2).IsNew);
            TestGame.Run("tap HUDView.OnRecipeButtonClick", "wait 1");
            TestGame.Tap<RecipeIndexElementView>(x => x.ToolTypeText.text == "Pan", "OnSelectButtonClick");
            // Recipe 1 is not found, so its row shows no button.
            Assert.False(TestGame.Active<RecipeElementView>().First(x => x.UserRecipe.RecipeId == 1).RecipeButton.gameObject.activeSelf);
            var newRecipe = TestGame.Active<RecipeElementView>().First(x => x.UserRecipe.RecipeId == 2);
            Assert.True(newRecipe.NewIcon.activeSelf);
            // Opening the details clears IsNew on the data and the icon on the row already
            // fetched.
            TestGame.Tap<RecipeElementView>(x => x.UserRecipe.RecipeId == 2, "OnRecipeButtonClick");
            Assert.False(TestGame.Service.GetUserRecipe(2).IsNew);
            Assert.False(newRecipe.NewIcon.activeSelf);
            string screen = TestGame.Screen();
            Assert.Contains("RecipeNameText: Mixed Grill", screen);
            // 180 is GetRecipeServeCoin(2), as the shiny test asserts.
            Assert.Contains("RecipePriceText: 180", screen);
            TestGame.Run("tap RecipeDetailPanelView.OnNextButtonClick");
            // The next page is recipe 3, whose hint is checked below.
            Assert.Contains("RecipeNameText: Chicken Fried Rice", TestGame.Screen());
            TestGame.Service.UserData.UserGem = 4;
            // Four gems are too few: NotEnoughGemPanelView opens and the hint stays hidden.
            TestGame.Run("tap RecipeDetailPanelView.OnShowHintButtonClick", "wait 1");
            Assert.True(Views.NotEnoughGemPanelView.gameObject.activeSelf);
            Assert.False(TestGame.Service.GetUserRecipe(3).ShowHint);
            TestGame.Service.UserData.UserGem = 12;
            TestGame.Run("tap RecipeDetailPanelView.OnShowHintButtonClick");
            Assert.True(TestGame.Service.GetUserRecipe(3).ShowHint);
            // 12 - 7 shows the hint cost five gems; the ingredients then appear.
            Assert.Equal(7, TestGame.Service.UserData.UserGem);
            Assert.True(Views.RecipeDetailPanelView.IngredientContainer.activeSelf);
        }

        [Fact]
        public void DishesRollFromTheSpotsToolAndIngredients()
        {
            TestGame.StartPlayed();
            var common = CookAndCollect("Pan", 1, 3);
            Assert.Equal(2, common.Count);
            var rare = CookAndCollect("Pan", 2, 4);
            // Pan with 1 and 3 gives two dishes, with 2 and 4 three.
            Assert.Equal(3, rare.Count);
            foreach (var data in common.Concat(rare))
            {
                Assert.Equal("Pan", data.UserRecipe.Recipe.ToolType);
                // Each dish's two ingredient types, sorted, are Meat and Vegetable, whichever
                // order they come in.
                Assert.Equal(new[] { "Meat", "Vegetable" }, new[] { data.UserRecipe.Ingredient1.IngredientType, data.UserRecipe.Ingredient2.IngredientType }.OrderBy(x => x));
            }
            // Pot with 5 and 1 yields only recipe 15.
            Assert.All(CookAndCollect("Pot", 5, 1), x => Assert.Equal(15, x.UserRecipe.RecipeId));
        }

        [Fact]
        public void RatingAndFVStepUpToTheTopRatingThenGemSteps()
        {
            TestGame.StartPlayed();
            var service = TestGame.Service;
            int gems = service.UserData.UserGem;
            var all = new List<GachaRecipeData>();
            for (int i = 0; i < 5; i++)
            {
                // Five cooks of recipe 2 into one list, dishes in the order they were collected.
                all.AddRange(CookAndCollect("Pan", 1, 2));
            }
            Assert.All(all, x => Assert.Equal(2, x.UserRecipe.RecipeId));
            Assert.True(all[0].IsNew);
            // First dish: new, rating 1 to 2, FV 0 to 15, and progress ending at 5/20.
            Assert.Equal((1, 2, 0, 15, 5, 20), (all[0].FromRating, all[0].ToRating, all[0].FromFV, all[0].ToFV, all[0].ToNumerator, all[0].ToDenominator));
            // Seventh dish: rating 4 to 5, FV 90 to 100, from progress 30/40.
            Assert.Equal((4, 5, 90, 100, 30, 40), (all[6].FromRating, all[6].ToRating, all[6].FromFV, all[6].ToFV, all[6].FromNumerator, all[6].FromDenominator));
            Assert.DoesNotContain(all.Take(7), x => x.EarnGemStep);
            // Every dish after the seventh stays at rating 5 and FV 100 and counts as a gem step.
            Assert.All(all.Skip(7), x => Assert.True(x.EarnGemStep && x.FromRating == 5 && x.ToRating == 5 && x.ToFV == 100));
            Assert.Equal(3, service.GetUserRecipe(2).GemStep);
            // Those gem steps leave GemStep at 3 and add one gem; at the top rating
            // NextRecipeRating is null.
            Assert.Equal(gems + 1, service.UserData.UserGem);
            Assert.Null(service.GetUserRecipe(2).NextRecipeRating);
        }

        [Fact]
        public void DishesMeetingOpenChallengeSlotsGoToTheChallenge()
        {
            TestGame.StartPlayed();
            // Slots holding a challenge recipe, in list order, to compare with the dishes' slots.
            var slots = TestGame.Service.UserChefChallengeRecipeList.Where(x => x.ChefChallengeRecipe != null).ToList();
            var dishes = CookAndCollect("Pan", 1, 2);
            Assert.Equal(new[] { "NewDish", "Dish", null }, dishes.Select(x => x.UserChefChallengeRecipe?.ChefChallengeRecipe.ChefChallengeType));
            // First dish fills the NewDish slot and second the Dish slot; the third goes to no
            // slot and reports progress 2 again.
            Assert.Equal(new[] { 1, 2, 2 }, dishes.Select(x => x.ChefChallengeRecipeProgress));
            Assert.Same(slots[0], dishes[0].UserChefChallengeRecipe);
            // The first slot now holds recipe 2 and is completed.
            Assert.Equal((2, true), (slots[0].RecipeId, slots[0].Completed));
            TestGame.Service.EarnMagicPowder(1);
            // Magic powder is earned first, then the last argument true uses it on a Pot cook with
            // 1 and 3.
            TestGame.Service.StartUserCookSpot(Spot(1), TestGame.Service.GetUserToolSpot("Pot"), TestGame.Service.GetIngredient(1), TestGame.Service.GetIngredient(3), true);
            TestGame.Service.RushUserCookSpot(Spot(1));
            var powdered = TestGame.Service.CollectUserCookSpot(Spot(1));
            Assert.Equal("MagicPowderDish", powdered[0].UserChefChallengeRecipe.ChefChallengeRecipe.ChefChallengeType);
            Assert.NotNull(powdered[0].MagicPowderEffect);
            // The powdered dish lands in the MagicPowderDish slot with an effect, after which the
            // challenge can be completed.
            Assert.True(TestGame.Service.CanCompleteChefChallenge());
        }

        [Fact]
        public void RushPriceFollowsTheTimeLeft()
        {
            TestGame.StartPlayed();
            var service = TestGame.Service;
            service.StartUserCookSpot(Spot(1), service.GetUserToolSpot("Pot"), service.GetIngredient(1), service.GetIngredient(3), false);
            Assert.Equal(90, Spot(1).RemainTime);
            // Pot with 1 and 3 cooks for 90 seconds; the rush costs 3 gems at that point.
            Assert.Equal(3, Spot(1).RushGem);
            for (int i = 0; i < 31; i++)
            {
                service.UpdateSecond();
            }
            Assert.Equal(59, Spot(1).RemainTime);
            // 31 ticks take 90 to 59 seconds, and the price rises to 6.
            Assert.Equal(6, Spot(1).RushGem);
            for (int i = 0; i < 59; i++)
            {
                service.UpdateSecond();
            }
            // 59 more ticks reach zero: price 0 and the spot at Finish.
            Assert.Equal((0, 0, "Finish"), (Spot(1).RemainTime, Spot(1).RushGem, Spot(1).ActionType));
        }

        [Fact]
        public void AShinyDishServesForMoreCoins()
        {
            TestGame.StartPlayed();
            var service = TestGame.Service;
            // Forces every roll to be shiny.
            service.ToggleCheatForceShiny();
            var dishes = CookAndCollect("Pan", 1, 2);
            Assert.All(dishes, x => Assert.True(x.IsShiny));
            Assert.True(service.GetUserRecipe(2).ShinyDiscovered);
            // All three dishes are shiny, so the count is 3 and recipe 2's shiny is discovered.
            Assert.Equal(3, service.UserStats.ShinyCookCount);
            int coin = service.GetRecipeServeCoin(2);
            Assert.Equal(180, coin);
            // The shiny serve coin is twice the plain one: 180 becomes 360.
            Assert.Equal(360, service.GetRecipeServeCoin(2, true));
            int before = service.UserData.UserCoin;
            service.ServeUserRecipe(service.GetUserRecipe(2), true);
            // Serving with true pays the shiny 360.
            Assert.Equal(before + 360, service.UserData.UserCoin);
        }
    }
}

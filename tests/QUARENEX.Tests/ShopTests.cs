/*
 * Issue 5: the shop, ingredient storage and the tile gacha (jobs J15-J25) played through the host,
 * then the rules behind them: storage capacity, offer prices and refresh, gacha steps and energy,
 * and the buff that doubles the gacha's ingredients.
 */
using System.Linq;
using Melsatra;
using Melsatra.AdsService;
using QUARENEX.Business;
using QUARENEX.Managers;
using QUARENEX.Views;
using Xunit;

namespace QUARENEX.Tests
{
    public class ShopTests
    {
        /// <summary>
        /// Looked up in SC on every read, not stored.
        /// </summary>
        private static ViewManager Views => SC.Resolve<ViewManager>();
        /// <summary>
        /// Reads TestGame.Service each time, so it follows the service of the game started last.
        /// </summary>
        private static UserData Data => TestGame.Service.UserData;

        private static void OpenShop()
        {
            TestGame.StartPlayed();
            TestGame.Run("tap HUDView.OnShopButtonClick", "wait 1");
        }

        private static void OpenGacha()
        {
            OpenShop();
            // Three seconds let the gacha panel open with its tiles.
            TestGame.Run("tap ShopPanelView.OnNormalGachaButtonClick", "wait 3");
        }

        /// Taps, as the host numbers them, the unrevealed tiles that hold the ingredient (0: empty, -1: bonus), up to count.
        private static void RevealTiles(int ingredientId, int count = 25)
        {
            var tiles = TestGame.Active<ShopGachaTileView>();
            // i is the position in the active tile list; revealed tiles are skipped and the picks
            // are fixed before any tap.
            var picks = tiles.Select((t, i) => (t, i)).Where(x => !x.t.Shown
                && (x.t.BonusItem != null ? -1 : x.t.Ingredient == null ? 0 : x.t.Ingredient.IngredientId) == ingredientId).Take(count).ToList();
            foreach (var pick in picks)
            {
                // The host numbers tiles from 1, hence i + 1; each tap waits half a second.
                TestGame.Run("tap ShopGachaTileView#" + (pick.i + 1) + ".OnItemButtonClick", "wait 0.5");
            }
        }

        private static void FillStorage()
        {
            // Adds ingredient 21 up to the level's capacity; on full storage this earns zero.
            TestGame.Service.EarnIngredient(21, Data.CurrentInventoryLevel.Count - TestGame.Service.GetTotalIngredientQuantity());
        }

        [Fact]
        public void J15_OpeningTheShopHidesTheRefreshedBubble()
        {
            TestGame.StartPlayed();
            // A refresh raises the HUD bubble that opening the shop must hide.
            TestGame.Service.RefreshShop();
            Assert.True(Views.HUDView.ShopRefreshedBubble.activeSelf);
            TestGame.Run("tap HUDView.OnShopButtonClick", "wait 1");
            // The countdown restarts at 3600 seconds, so after a one-second wait it reads 59m.
            Assert.Contains("New offers in 59m", TestGame.Screen());
            Assert.False(Views.HUDView.ShopRefreshedBubble.activeSelf);
        }

        [Fact]
        public void J16_BuyForCoinsGemsAndFree()
        {
            OpenShop();
            TestGame.Run("tap ShopBuyElementView#1.OnBuyButtonClick", "tap ShopSlotPanelView.OnBuyButtonClick",
                "tap ShopBuyElementView#2.OnBuyButtonClick", "tap ShopSlotPanelView.OnBuyButtonClick",
                "tap ShopBuyElementView#4.OnBuyButtonClick", "tap ShopSlotPanelView.OnBuyButtonClick", "wait 1");
            // Slots 1, 2 and 4 are paid in coins, gems and nothing; 900 coins and 45 gems remain.
            Assert.Equal((900, 45), (Data.UserCoin, Data.UserGem));
            Assert.Equal(new[] { 2, 2, 1 }, new[] { 21, 22, 24 }.Select(id => TestGame.Service.GetUserIngredient(id).Quantity));
            // The first row, bought, shows as sold.
            Assert.True(Views.ShopPanelView.GetComponentsInChildren<ShopBuyElementView>().First().SoldContainer.activeSelf);
        }

        [Fact]
        public void J16_FullStorageUnaffordableCoinsAndGemShortfall()
        {
            OpenShop();
            TestGame.Service.SpendCurrency("Coin", 950);
            TestGame.Run("tap ShopBuyElementView#1.OnBuyButtonClick");
            // After spending 950 coins slot 1 is unaffordable: the button is disabled and greyed.
            Assert.False(Views.ShopSlotPanelView.BuyButton.enabled);
            Assert.Equal("button_grey_2", Views.ShopSlotPanelView.BuyButtonBackground.sprite.name);
            FillStorage();
            TestGame.Run("tap ShopBuyElementView#4.OnBuyButtonClick", "wait 1");
            // Full storage stops a free buy and opens IngredientFullPanelView, whose confirm leads
            // to storage.
            Assert.Contains("[IngredientFullPanelView]", TestGame.Screen());
            TestGame.Run("tap IngredientFullPanelView.OnConfirmButtonClick", "wait 2");
            Assert.Contains("[IngredientPanelView]", TestGame.Screen());
            TestGame.Service.UpgradeInventory();
            TestGame.Service.SpendCurrency("Gem", 50);
            // Room is made, but without gems buying slot 2 opens NotEnoughGemPanelView and earns
            // nothing.
            TestGame.Run("tap HUDView.OnShopButtonClick", "wait 1", "tap ShopBuyElementView#2.OnBuyButtonClick", "tap ShopSlotPanelView.OnBuyButtonClick", "wait 1");
            Assert.Contains("[NotEnoughGemPanelView]", TestGame.Screen());
            Assert.Equal(0, TestGame.Service.GetUserIngredient(22).Quantity);
        }

        [Fact]
        public void J17_VideoSlotThroughTheAdAndNoAdNotice()
        {
            OpenShop();
            TestGame.Run("tap ShopBuyElementView#5.OnBuyButtonClick", "tap ShopSlotPanelView.OnVideoButtonClick", "wait 1");
            // The video slot gives three of ingredient 21 and marks slot 5 bought.
            Assert.Equal(3, TestGame.Service.GetUserIngredient(21).Quantity);
            Assert.True(TestGame.Service.GetUserShopSlot(5).Purchased);
            ((AdsService)SC.Resolve<IAdsService>()).HasAd = false;
            TestGame.Service.RefreshShop();
            TestGame.Run("tap ShopBuyElementView#5.OnBuyButtonClick", "tap ShopSlotPanelView.OnVideoButtonClick", "wait 1");
            Assert.Contains("[NoAdsPanelView]", TestGame.Screen());
            Assert.Equal(3, TestGame.Service.GetUserIngredient(21).Quantity);
            ((AdsService)SC.Resolve<IAdsService>()).HasAd = true;
        }

        [Fact]
        public void J18_OffersRefreshWhenTheCountdownRunsOut()
        {
            OpenShop();
            TestGame.Run("tap ShopBuyElementView#1.OnBuyButtonClick", "tap ShopSlotPanelView.OnBuyButtonClick");
            var row = Views.ShopPanelView.GetComponentsInChildren<ShopBuyElementView>().First();
            Assert.True(row.SoldContainer.activeSelf);
            // Two seconds left, so the three-second wait crosses zero and refreshes the offers.
            Data.ShopBuyRefreshRemainTime = 2;
            TestGame.Run("wait 3");
            // The same row object is reused and no longer shows sold.
            Assert.False(row.SoldContainer.activeSelf);
            Assert.True(Data.ShowShopRefreshed);
        }

        [Fact]
        public void J19_ViewStorage()
        {
            TestGame.StartPlayed();
            TestGame.Service.EarnIngredient(23, 3);
            TestGame.Run("tap HUDView.OnIngredientButtonClick", "wait 2");
            // Level-1 storage holds 30.
            Assert.Contains("Storage " + TestGame.Service.GetTotalIngredientQuantity() + "/30", TestGame.Screen());
        }

        [Fact]
        public void J20_UpgradeStorageUntilTheTopLevel()
        {
            TestGame.StartPlayed();
            TestGame.Run("tap HUDView.OnIngredientButtonClick", "wait 2", "tap IngredientPanelView.OnOpenUpgradeContainerButtonClick",
                "wait 1", "tap IngredientPanelView.OnUpgradeButtonClick");
            // The first upgrade costs 500 coins and raises capacity to 40.
            Assert.Equal((2, 500), (Data.InventoryLevel, Data.UserCoin));
            Assert.Contains("/40", TestGame.Screen());
            TestGame.Service.EarnGem(100);
            TestGame.Service.EarnCoin(1000);
            for (int i = 0; i < 3; i++)
            {
                TestGame.Run("tap IngredientPanelView.OnOpenUpgradeContainerButtonClick", "wait 1", "tap IngredientPanelView.OnUpgradeButtonClick");
            }
            // The three further upgrades use all 1500 coins and leave 90 gems, reaching level 5.
            Assert.Equal((5, 0, 90), (Data.InventoryLevel, Data.UserCoin, Data.UserGem));
            // At the top level the upgrade button is hidden.
            Assert.False(Views.IngredientPanelView.OpenUpgradeContainerButton.gameObject.activeSelf);
        }

        [Fact]
        public void J21_SpinTheGachaUnlessStorageIsFull()
        {
            OpenShop();
            FillStorage();
            TestGame.Run("tap ShopPanelView.OnNormalGachaButtonClick", "wait 1");
            // Full storage blocks the gacha as it blocks buying.
            Assert.Contains("[IngredientFullPanelView]", TestGame.Screen());
            TestGame.Service.UpgradeInventory();
            TestGame.Run("tap IngredientFullPanelView.OnCloseButtonClick", "tap ShopPanelView.OnNormalGachaButtonClick", "wait 3");
            string screen = TestGame.Screen();
            Assert.Contains("[ShopGachaPanelView]", screen);
            // A fresh round has ten attempts, the step GetShopGachaStep returns.
            Assert.Contains("AttemptCountText: 10", screen);
        }

        [Fact]
        public void J22_RevealingAShapeEarnsAndDiscoversIt()
        {
            OpenGacha();
            RevealTiles(21);
            var saffron = TestGame.Service.GetUserIngredient(21);
            Assert.Equal(2, saffron.Quantity);
            Assert.True(saffron.PatternDiscovered);
            // Four tiles held ingredient 21: ten attempts fall to six and two are earned.
            Assert.Contains("AttemptCountText: 6", TestGame.Screen());
        }

        [Fact]
        public void J23_RetryForGemsThenForAVideo()
        {
            OpenGacha();
            // Ten empty tiles use up the round.
            RevealTiles(0, 10);
            TestGame.Run("wait 2", "tap ShopGachaPanelView.OnGemRetryButtonClick");
            // The gem retry costs five gems and gives five attempts.
            Assert.Equal(45, Data.UserGem);
            Assert.Contains("AttemptCountText: 5", TestGame.Screen());
            RevealTiles(0, 5);
            TestGame.Run("wait 4", "tap ShopGachaPanelView.OnRestartButtonClick", "wait 3");
            RevealTiles(0, 10);
            TestGame.Run("wait 2");
            // The first video retry has no timer shown, so it is available.
            Assert.DoesNotContain("VideoRetryRemainTimeText", TestGame.Screen());
            TestGame.Run("tap ShopGachaPanelView.OnVideoRetryButtonClick");
            Assert.Contains("AttemptCountText: 5", TestGame.Screen());
            // The video retry starts a 600-second cooldown and hides its button.
            Assert.Equal(600, Data.VideoRetryRecoverTime);
            Assert.False(Views.ShopGachaPanelView.VideoRetryButton.gameObject.activeSelf);
            RevealTiles(0, 5);
            TestGame.Run("wait 4", "tap ShopGachaPanelView.OnRestartButtonClick", "wait 3");
            RevealTiles(0, 10);
            TestGame.Run("wait 2");
            // In the next spent round the cooldown shows as 9m.
            Assert.Contains("VideoRetryRemainTimeText: 9m", TestGame.Screen());
        }

        [Fact]
        public void J24_ResultsRestartAndLeaveSpendOneEnergyARound()
        {
            OpenGacha();
            RevealTiles(21);
            RevealTiles(22);
            // Revealing both ingredients and the bonus tile ends the round with finds.
            RevealTiles(-1);
            TestGame.Run("wait 3");
            Assert.Contains("You found", TestGame.Screen());
            // One round cost one of five energies; the finds paid coins and gems.
            Assert.Equal((4, 1050, 51), (TestGame.Service.GetUserShopGacha(1).Energy, Data.UserCoin, Data.UserGem));
            TestGame.Run("tap ShopGachaPanelView.OnRestartButtonClick", "wait 3");
            Assert.Contains("AttemptCountText: 10", TestGame.Screen());
            RevealTiles(0, 10);
            TestGame.Run("wait 2", "tap ShopGachaPanelView.OnCloseRetryButtonClick", "wait 4");
            // Declining the retry after ten empty tiles ends with nothing found.
            Assert.Contains("Nothing found this time", TestGame.Screen());
            TestGame.Run("tap ShopGachaPanelView.OnConfirmResultButtonClick", "wait 3");
            // Second round, second energy: 3 remain, and confirming also closes the shop.
            Assert.Equal(3, TestGame.Service.GetUserShopGacha(1).Energy);
            Assert.DoesNotContain("[ShopPanelView]", TestGame.Screen());
        }

        [Fact]
        public void J25_RefillEnergyWithGems()
        {
            OpenShop();
            var gacha = TestGame.Service.GetUserShopGacha(1);
            for (int i = 0; i < 5; i++)
            {
                // Five uses empty the energy, hiding the gacha button.
                TestGame.Service.UseShopGachaEnergy(gacha);
            }
            Assert.False(Views.ShopPanelView.NormalGachaButton.gameObject.activeSelf);
            TestGame.Run("tap ShopPanelView.OnNormalOpenRefillButtonClick", "wait 1", "tap ShopPanelView.OnRefillEnergyButtonClick");
            // The refill restores all five for ten gems.
            Assert.Equal((5, 40), (gacha.Energy, Data.UserGem));
            Assert.True(Views.ShopPanelView.NormalGachaButton.gameObject.activeSelf);
        }

        [Fact]
        public void StorageCapacityFollowsTheInventoryLevel()
        {
            TestGame.StartPlayed();
            var service = TestGame.Service;
            FillStorage();
            // At capacity nothing more can be earned.
            Assert.False(service.CanEarnIngredient());
            service.UpgradeInventory();
            Assert.Equal((40, 500), (Data.CurrentInventoryLevel.Count, Data.UserCoin));
            Assert.True(service.CanEarnIngredient());
        }

        [Fact]
        public void OffersSpendTheirPriceAndRefreshOnTheTick()
        {
            TestGame.StartPlayed();
            var service = TestGame.Service;
            foreach (int slot in new[] { 1, 2, 3, 5 })
            {
                service.BuyIngredient(service.GetUserShopSlot(slot));
            }
            // Slots 1, 2, 3 and 5 leave 900 coins, 45 gems and 8 cash.
            Assert.Equal((900, 45, 8), (Data.UserCoin, Data.UserGem, Data.UserCash));
            // Slot 6 has no offer at the starting diner level.
            Assert.Null(service.GetUserShopSlot(6).ShopBuyConfig);
            Data.ShopBuyRefreshRemainTime = 1;
            service.UpdateSecond();
            // One tick at 1 refreshes every unlocked slot: none bought, each with an offer.
            Assert.True(service.UserShopSlotList.Where(x => x.IsUnlocked).All(x => !x.Purchased && x.ShopBuyConfig != null));
            Assert.Equal(3600, Data.ShopBuyRefreshRemainTime);
            Data.DinerLevel = 2;
            // Raising DinerLevel to 2 gives slot 6 an offer of ingredient 22 without another
            // refresh.
            Assert.Equal(22, service.GetUserShopSlot(6).ShopBuyConfig.IngredientId);
        }

        [Fact]
        public void GachaEnergyComesBackOneAtATime()
        {
            TestGame.StartPlayed();
            var service = TestGame.Service;
            var gacha = service.GetUserShopGacha(1);
            Assert.Equal(10, service.GetShopGachaStep(gacha));
            service.UseShopGachaEnergy(gacha);
            service.UseShopGachaEnergy(gacha);
            // Two uses leave 3 and start a 600-second refill timer.
            Assert.Equal((3, 600), (gacha.Energy, gacha.EnergyRefreshRemainTime));
            gacha.EnergyRefreshRemainTime = 1;
            service.UpdateSecond();
            // A refill adds one energy and restarts the timer while below five.
            Assert.Equal((4, 600), (gacha.Energy, gacha.EnergyRefreshRemainTime));
            gacha.EnergyRefreshRemainTime = 1;
            service.UpdateSecond();
            service.UpdateSecond();
            // At five the timer stops at zero; the extra tick changes nothing.
            Assert.Equal((5, 0), (gacha.Energy, gacha.EnergyRefreshRemainTime));
        }

        [Fact]
        public void DoubleIngredientBuffDoublesTheGachaAndRunsOut()
        {
            TestGame.StartPlayed();
            var buff = TestGame.Service.GetUserBuff(2);
            // Five seconds of buff, fewer than the six the waits below use up.
            buff.RemainTime = 5;
            TestGame.Run("tap HUDView.OnShopButtonClick", "wait 1", "tap ShopPanelView.OnNormalGachaButtonClick", "wait 3");
            Assert.True(Views.HUDView._buffElementList.Single(x => x.UserBuff == buff).gameObject.activeSelf);
            RevealTiles(21);
            // Doubled, the four tiles of ingredient 21 give 4 instead of J22's 2.
            Assert.Equal(4, TestGame.Service.GetUserIngredient(21).Quantity);
            Assert.Equal(0, buff.RemainTime);
            // The waits (1 + 3 + 4 × 0.5 = 6 seconds) end the buff, and its HUD element goes.
            Assert.DoesNotContain(Views.HUDView._buffElementList, x => x.gameObject.activeSelf);
        }
    }
}

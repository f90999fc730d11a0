/*
 * Issue 8: the store, purchases, the starter pack, the gem shortfall offers, the no-video notice,
 * Facebook and the cloud save, server mail and refunds, and the debug cheats, played through the
 * host's scene; then the rules of the shortfall offers, the starter pack chain and refunds.
 */
using System;
using System.IO;
using System.Linq;
using Melsatra;
using Melsatra.AdsService;
using QUARENEX.Models;
using QUARENEX.Views;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace QUARENEX.Tests
{
    public class StoreTests
    {
        /// <summary>
        /// Read through TestGame on each use, so after a restart it is the new game's service.
        /// </summary>
        private static QUARENEX.Services.UserService S => TestGame.Service;

        private static void OpenStore()
        {
            TestGame.Run("tap HUDView.OnStoreProductButtonClick", "wait 1");
            Assert.Contains("[StoreProductPanelView]", TestGame.Screen());
        }

        /// Runs game time in one-minute frames, so hours pass quickly.
        private static void WaitLong(int seconds)
        {
            // With 60-second frames, "wait 7200" runs as 120 frames rather than thousands.
            float frameTime = EngineLoop.FrameTime;
            EngineLoop.FrameTime = 60;
            try
            {
                TestGame.Run("wait " + seconds);
            }
            finally
            {
                // Restored in finally so a throwing command does not leave later tests running
                // with one-minute frames.
                EngineLoop.FrameTime = frameTime;
            }
        }

        [Fact]
        public void J40_MoneyProductFailsUnpaid_CashProductSpendsAndGrants()
        {
            TestGame.StartPlayed();
            TestGame.Run("tap HUDView.OnOptionButtonClick", "wait 1", "tap OptionPanelView.OnStoreProductButtonClick", "wait 1");
            Assert.Contains("StoreTitleText: Store", TestGame.Screen());
            int gem = S.UserData.UserGem, cash = S.UserData.UserCash;
            // Element #1 is a real-money product and goes to the store, which refuses it while
            // unpaid.
            TestGame.Run("tap StoreProductElementView#1.OnBuyButtonClick");
            Assert.Contains("The purchase could not be completed.", TestGame.Screen());
            // A failed purchase clears IsPurchasing, so the panel does not stay locked against the
            // next buy.
            Assert.False(SC.Resolve<QUARENEX.Managers.ViewManager>().StoreProductPanelView.IsPurchasing);
            // Element #5 is paid in cash, so it skips the store: it spends 5 cash and grants 20
            // gems.
            TestGame.Run("tap AlertPanelView.OnConfirmButtonClick", "tap StoreProductElementView#5.OnBuyButtonClick");
            Assert.Equal((gem + 20, cash - 5), (S.UserData.UserGem, S.UserData.UserCash));
            Assert.Contains("[EarnPanelView]", TestGame.Screen());
        }

        [Fact]
        public void J41_BundleGoesToTheStoreAndFailsUnpaid()
        {
            TestGame.StartPlayed();
            OpenStore();
            Assert.Contains("Chef's Bundle", TestGame.Screen());
            int coin = S.UserData.UserCoin;
            TestGame.Run("tap StoreProductBundleElementView.OnBuyButtonClick");
            Assert.Contains("The purchase could not be completed.", TestGame.Screen());
            // The refused bundle leaves the coin balance untouched.
            Assert.Equal(coin, S.UserData.UserCoin);
        }

        [Fact]
        public void J43_PaidPurchaseGrantsCountsAndClosesPanels()
        {
            TestGame.StartPlayed();
            // Reset in finally, because the flag is static and later tests count on an unpaid
            // store.
            StandInStore.Paid = true;
            try
            {
                OpenStore();
                int gem = S.UserData.UserGem;
                TestGame.Run("tap StoreProductElementView#2.OnBuyButtonClick");
                // Element #2, product 102, grants 550 gems and records its first purchase.
                Assert.Equal(gem + 550, S.UserData.UserGem);
                Assert.Equal(1, UserStoreProductDao.GetAll().Single(x => x.StoreProductId == 102).PurchaseCount);
                Assert.Contains("[EarnPanelView]", TestGame.Screen());
                TestGame.Run("tap EarnPanelView.OnConfirmButtonClick", "tap HUDView.OnStarterPackButtonClick",
                    "tap StarterPackPanelView.OnBuyButtonClick");
                // Buying the starter pack moves it to Cooldown, unlocks tool 104, closes the pack
                // panel and shows the thank-you notice.
                Assert.Equal("Cooldown", S.UserStarterPack.ActionType);
                Assert.True(S.UserToolDict[104].IsUnlocked);
                Assert.DoesNotContain("[StarterPackPanelView]", TestGame.Screen());
                Assert.Contains("Thank you! Your bundle has been delivered.", TestGame.Screen());
            }
            finally
            {
                StandInStore.Paid = false;
            }
        }

        [Fact]
        public void J42_StarterPackOpensCountsDownAndCoolsDown()
        {
            TestGame.StartPlayed();
            // A played save starts with the first starter pack active, and its panel opens once
            // what's new is closed.
            Assert.Equal("Active", S.UserStarterPack.ActionType);
            TestGame.Run("tap WhatsNewPanelView.OnCloseButtonClick");
            string screen = TestGame.Screen();
            Assert.Contains("Starter Pack", screen);
            Assert.Contains("Worth $ 15!", screen);
            int remain = S.UserStarterPack.ActionRemainTime;
            TestGame.Run("wait 5");
            // The remaining time falls by exactly the 5 waited seconds, and the automatic popup is
            // marked as already shown.
            Assert.Equal(remain - 5, S.UserStarterPack.ActionRemainTime);
            Assert.True(S.UserStarterPack.AutoPopupShown);
            // Two hours run the pack's timer out, so it cools down, its panel closes and the HUD
            // hides its button.
            WaitLong(7200);
            Assert.Equal("Cooldown", S.UserStarterPack.ActionType);
            Assert.DoesNotContain("[StarterPackPanelView]", TestGame.Screen());
            Assert.False(SC.Resolve<QUARENEX.Managers.ViewManager>().HUDView.StarterPackButton.gameObject.activeSelf);
        }

        [Fact]
        public void J45_GemShortfallOffersCoveringGemProducts()
        {
            TestGame.StartPlayed();
            // This leaves exactly 5 gems, below the price of element #6.
            S.SpendGem(S.UserData.UserGem - 5);
            OpenStore();
            TestGame.Run("tap StoreProductElementView#6.OnBuyButtonClick");
            Assert.Contains("Not enough gems!", TestGame.Screen());
            var offers = TestGame.Active<NotEnoughGemElementView>();
            // The offers listed are the gem products that cover the shortfall, in rising order.
            // The largest is shown in short form as "1.2K".
            Assert.Equal(new[] { "100", "550", "1.2K" }, offers.Select(x => x.GemAmountText.text).ToArray());
            TestGame.Run("tap NotEnoughGemElementView#1.OnBuyButtonClick");
            // An offer is a real-money product, so it fails unpaid and the balance stays at 5.
            Assert.Contains("The purchase could not be completed.", TestGame.Screen());
            Assert.Equal(5, S.UserData.UserGem);
        }
            [Fact]
        public void J44_NoVideoNoticeWhenNoAdIsReady()
        {
            TestGame.StartPlayed();
            ((AdsService)SC.Resolve<IAdsService>()).HasAd = false;
            TestGame.Run("tap HUDView.OnShopButtonClick", "wait 1");
            // The first shop slot unlocked by a video is found and made 1-based for the "#n"
            // selector. The next assert catches a shop with no such slot, where FindIndex's -1
            // turns into 0.
            int n = TestGame.Active<ShopBuyElementView>().FindIndex(x => x.UserShopSlot.ShopBuyConfig?.UnlockType == "Video") + 1;
            Assert.True(n > 0);
            TestGame.Run("tap ShopBuyElementView#" + n + ".OnBuyButtonClick", "tap ShopSlotPanelView.OnVideoButtonClick");
            Assert.Contains("[NoAdsPanelView]", TestGame.Screen());
            // With no ad ready, the notice opens in place of the video and the slot stays
            // unbought.
            Assert.False(TestGame.Active<ShopBuyElementView>()[n - 1].UserShopSlot.Purchased);
            TestGame.Run("tap NoAdsPanelView.OnConfirmButtonClick");
            Assert.DoesNotContain("[NoAdsPanelView]", TestGame.Screen());
        }

        [Fact]
        public void J50_FacebookConnectShareOnceAndLogout()
        {
            TestGame.StartPlayed();
            TestGame.Run("tap HUDView.OnOptionButtonClick", "wait 1", "tap OptionPanelView.OnSettingButtonClick",
                "tap SettingPanelView.OnFacebookConnectButtonClick", "tap FacebookConnectPanelView.OnConnectButtonClick");
            Assert.Contains("Your account is connected!", TestGame.Screen());
            TestGame.Run("tap FacebookConnectPanelView.OnConfirmButtonClick");
            Assert.Contains("FacebookConnectText: Connected", TestGame.Screen());
            int gem = S.UserData.UserGem;
            TestGame.Run("tap OptionPanelView.OnWhatsNewButtonClick", "tap WhatsNewPanelView.OnFacebookShareButtonClick");
            // The first share grants 10 gems and sets FacebookShared. The second share below adds
            // nothing.
            Assert.Equal(gem + 10, S.UserData.UserGem);
            Assert.True(S.UserStats.FacebookShared);
            TestGame.Run("tap OptionPanelView.OnWhatsNewButtonClick", "tap WhatsNewPanelView.OnFacebookShareButtonClick");
            Assert.Equal(gem + 10, S.UserData.UserGem);
            TestGame.Run("tap WhatsNewPanelView.OnCloseButtonClick", "tap SettingPanelView.OnFacebookConnectButtonClick");
            // A newline is appended to the screen, so "Connect" must end its line and a leftover
            // "Connected" cannot match.
            Assert.Contains("FacebookConnectText: Connect\n", TestGame.Screen() + "\n");
        }

        [Fact]
        public void J51_CloudSaveAfterAChefChallengeWhenDue()
        {
            string dataDir = TestGame.StartPlayed();
            TestGame.Run("tap HUDView.OnOptionButtonClick", "wait 1", "tap OptionPanelView.OnSettingButtonClick",
                "tap SettingPanelView.OnFacebookConnectButtonClick", "tap FacebookConnectPanelView.OnConnectButtonClick",
                "tap FacebookConnectPanelView.OnConfirmButtonClick", "tap SettingPanelView.OnCloseButtonClick",
                "tap OptionPanelView.OnCloseButtonClick", "wait 1");
            // Connecting marks the save as due for a cloud save.
            Assert.True(S.UserData.NeedFacebookSave);
            // Every chef challenge recipe is given a level-1 recipe and marked completed, so the
            // challenge counts as done.
            foreach (var userChefChallengeRecipe in S.UserChefChallengeRecipeList.Where(x => x.ChefChallengeRecipe != null))
            {
                userChefChallengeRecipe.Recipe = S.RecipeDict.Values.First(x => x.UnlockDinerLevel <= 1);
                userChefChallengeRecipe.RecipeId = userChefChallengeRecipe.Recipe.RecipeId;
                userChefChallengeRecipe.Completed = true;
            }
            // The first-time bubble that the tutorial chain has to tap past is marked as seen, so
            // the button tap goes straight on.
            S.UserData.ChefChallengeBubbleShown = true;
            TestGame.Run("tap HUDView.OnChefChallengeButtonClick", "wait 5");
            // The completed challenge triggers the due cloud save, which writes cloud_save.dat and
            // clears the flag.
            Assert.True(File.Exists(Path.Combine(dataDir, "cloud_save.dat")));
            Assert.False(S.UserData.NeedFacebookSave);
        }

        [Fact]
        public void J52_ServerMailListsCollectsAndRemoves_RefundPaysBack()
        {
            string dataDir = TestGame.StartPlayed();
            // Two mails are written into the save folder's mail.json, one worth 30 gems and one
            // worth 200 coin.
            File.WriteAllText(Path.Combine(dataDir, "mail.json"), "[{\"MailId\":\"m1\",\"Title\":\"Gift\",\"Message\":\"Thanks for playing\"," +
                "\"RewardList\":[{\"RewardType\":\"gem\",\"RewardValue\":30}]},{\"MailId\":\"m2\",\"Title\":\"Coins\",\"Message\":\"Enjoy\"," +
                "\"RewardList\":[{\"RewardType\":\"coin\",\"RewardValue\":200}]}]");
            // Granting group 5402 a second time turns the duplicate into a refund, which is listed
            // next to the mails.
            S.EarnRewardGroup(5402);
            S.EarnRewardGroup(5402);
            int gem = S.UserData.UserGem;
            TestGame.Run("tap HUDView.OnOptionButtonClick", "wait 1", "tap OptionPanelView.OnServeMailButtonClick");
            string screen = TestGame.Screen();
            Assert.Contains("Refund", screen);
            Assert.Contains("Thanks for playing", screen);
            // The count falls from 3 to 1 as the refund and mail m1 are collected.
            Assert.Contains("3 / 30", screen);
            // Element #2 is mail m1. Collecting it pays 30 gems and removes it from both mail.json
            // and the list.
            TestGame.Run("tap ServerMailElementView#2.OnRewardButtonClick", "tap EarnPanelView.OnConfirmButtonClick");
            Assert.Equal(gem + 30, S.UserData.UserGem);
            Assert.DoesNotContain("m1", File.ReadAllText(Path.Combine(dataDir, "mail.json")));
            Assert.DoesNotContain("Thanks for playing", TestGame.Screen());
            // Element #1 is the refund. It pays 10 gems (40 - 30) and clears HasUserRefund.
            TestGame.Run("tap ServerMailElementView#1.OnRewardButtonClick", "tap EarnPanelView.OnConfirmButtonClick");
            Assert.Equal(gem + 40, S.UserData.UserGem);
            Assert.Contains("1 / 30", TestGame.Screen());
            Assert.False(S.UserData.HasUserRefund);
            // A mail without a RewardList shows no currency amount.
            File.WriteAllText(Path.Combine(dataDir, "mail.json"), "[{\"MailId\":\"m3\",\"Title\":\"News\",\"Message\":\"No gift\"}]");
            TestGame.Run("tap ServerMailPanelView.OnCloseButtonClick", "tap OptionPanelView.OnServeMailButtonClick");
            Assert.DoesNotContain("MailCurrencyAmountText", TestGame.Screen());
        }

        [Fact]
        public void J04_SkipAllTutorialsCheatAtCreation()
        {
            // The second argument brings up the skip-all-tutorials button on the creation panel.
            TestGame.Start(null, true);
            Assert.True(TestGame.Active<CreatePlayerPanelView>().Single().SkipAllTutorialButton.gameObject.activeInHierarchy);
            TestGame.Run("tap CreatePlayerPanelView.OnSkipAllTutorialButtonClick", "wait 1");
            // Skipping creates a player with the default name "Player", finishes every stored
            // tutorial and records that a cheat was used.
            Assert.Equal("Player", S.UserData.Name);
            Assert.All(UserTutorialDao.GetAll(), x => Assert.Equal("Finished", x.ActionType));
            Assert.True(S.UserStats.UsedCheat);
            Assert.DoesNotContain("[CreatePlayerPanelView]", TestGame.Screen());
        }

        [Fact]
        public void J47_CheatGridEarnsTogglesLevelsAndResets()
        {
            TestGame.StartPlayed(true);
            TestGame.Run("tap HUDView.OnOptionButtonClick", "wait 1");
            Assert.Contains("Now: Lv 1", TestGame.Screen());
            int coin = S.UserData.UserCoin;
            TestGame.Run("tap OptionPanelView.OnEarnCoinButtonClick", "tap OptionPanelView.OnCheatIAPButtonClick",
                "tap OptionPanelView.OnCheatSkipVideoButtonClick", "tap OptionPanelView.OnSkipStarterPackButtonClick",
                "tap OptionPanelView.OnRefreshShopButtonClick");
            // The earn-coin cheat adds 50000 coin. The two toggles relabel their buttons, and
            // skipping the starter pack puts it into Cooldown.
            Assert.Equal(coin + 50000, S.UserData.UserCoin);
            Assert.Contains("Cheat buy IAP: on", TestGame.Screen());
            Assert.Contains("Skip Video: on", TestGame.Screen());
            Assert.Equal("Cooldown", S.UserStarterPack.ActionType);
            TestGame.Run("tap OptionPanelView.OnNextDinerLevelButtonClick", "wait 1");
            Assert.Equal(2, S.UserData.DinerLevel);
            Assert.Contains("[DinerLevelUpPanelView]", TestGame.Screen());
            int gem = S.UserData.UserGem;
            // With the IAP cheat on, real-money element #1 grants gems without the store, where
            // J40 saw it fail.
            TestGame.Run("tap HUDView.OnOptionButtonClick", "wait 1", "tap OptionPanelView.OnStoreProductButtonClick", "wait 1",
                "tap StoreProductElementView#1.OnBuyButtonClick");
            Assert.True(S.UserData.UserGem > gem);
            Assert.Contains("[EarnPanelView]", TestGame.Screen());
            TestGame.Run("tap EarnPanelView.OnConfirmButtonClick", "back", "wait 1");
            // Reset is tapped twice before it acts. It returns the save to diner level 1 and to
            // player creation.
            TestGame.Run("tap HUDView.OnOptionButtonClick", "wait 1", "tap OptionPanelView.OnResetButtonClick",
                "tap OptionPanelView.OnResetButtonClick", "wait 1");
            Assert.Equal(1, S.UserData.DinerLevel);
            Assert.Contains("[CreatePlayerPanelView]", TestGame.Screen());
        }

        [Fact]
        public void GemShortfallOffers_SmallestCoveringFirst_LargestWhenNoneCovers()
        {
            TestGame.Start();
            // Each call returns the ids of the gem products offered for a shortfall of n gems, in
            // the order shown.
            Func<int, int[]> offers = n => S.GetNotEnoughGemStoreProductList("Gem", n).Select(x => x.StoreProductId).ToArray();
            Assert.Equal(new[] { 105, 101, 102, 103 }, offers(20));
            // Product 105 covers a 20-gem shortfall but not 21, so it drops out first while the
            // order stays smallest first.
            Assert.Equal(new[] { 101, 102, 103 }, offers(21));
            // When no product covers 5000, only the largest (103) is offered.
            Assert.Equal(new[] { 103 }, offers(5000));
        }

        [Fact]
        public void StarterPackChain_LetGoLeadsToPackTwo_BoughtLeadsToPackThree_ThenEnds()
        {
            TestGame.StartPlayed();
            var pack = S.UserStarterPack;
            // The first pack starts active with more than 7000 seconds left.
            Assert.Equal((1, "Active", true), (pack.StarterPackConfigId, pack.ActionType, pack.ActionRemainTime > 7000));
            // Letting the pack time out without buying it puts it into a cooldown of an hour or
            // less, after which pack 2, selling product 402, becomes active.
            S.TimeoutUserStarterPack(false);
            WaitLong(3600);
            Assert.Equal((2, "Active", 402), (pack.StarterPackConfigId, pack.ActionType, pack.StoreProduct.StoreProductId));
            S.PurchaseUserStarterPack(pack.StoreProduct);
            // Buying pack 2 unlocks customization 302, and after another hour the chain is
            // finished.
            Assert.True(S.GetUserCustomization(302).IsUnlocked);
            WaitLong(3600);
            Assert.Equal("Finished", pack.ActionType);

            TestGame.StartPlayed();
            pack = S.UserStarterPack;
            // On a new save, buying pack 1 leads after the cooldown to pack 3, which skips pack 2
            // and has its popup already marked as shown.
            S.PurchaseUserStarterPack(pack.StoreProduct);
            WaitLong(3660);
            Assert.Equal((3, "Active", true), (pack.StarterPackConfigId, pack.ActionType, pack.AutoPopupShown));
        }

        [Fact]
        public void Refunds_OwnedRewardBecomesRefund_PaidBackOnce()
        {
            TestGame.StartPlayed();
            S.EarnRewardGroup(5401);
            // The first grant of group 5401 gives tool 104 and makes no refund. The second finds
            // the tool owned and records a refund.
            Assert.Empty(S.GetUserRefundList());
            S.EarnRewardGroup(5401);
            var refund = S.GetUserRefundList().Single();
            Assert.Equal(("Tool", 104), (refund.RefundType, refund.RefundReferenceId));
            Assert.True(S.UserData.HasUserRefund);
            int gem = S.UserData.UserGem;
            S.ApplyUserRefund(refund);
            // The refund is applied twice but pays 80 gems only once, and no refund row is left
            // afterwards.
            S.ApplyUserRefund(refund);
            Assert.Equal(gem + 80, S.UserData.UserGem);
            Assert.False(S.UserData.HasUserRefund);
            Assert.Empty(UserRefundDao.GetAll());
        }
    }
}

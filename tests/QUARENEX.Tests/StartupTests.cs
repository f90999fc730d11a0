/*
 * Issue 3: start-up, player creation, the HUD, options and settings, the first tutorials, the back
 * key and the quit panel, played through the host; then the rules they rest on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Melsatra;
using QUARENEX.Managers;
using QUARENEX.Models;
using QUARENEX.Views;
using UnityEngine;
using Xunit;

namespace QUARENEX.Tests
{
    /// <summary>
    /// Drives the game through TestGame's text commands ("wait", "tap View.Method", "type", "back",
    /// "screen") and checks the screen dump or UserService state after each step. TestGame.Start
    /// gives a new save and returns its data folder. Passing that folder back restarts on the same
    /// save, which is how the persistence tests compare a value before and after a restart.
    /// StartPlayed gives a save that already has a player. The helpers build on these: CreatePlayer
    /// plays the creation panel, CloseStartPanels empties the panel list so the back key reaches
    /// the HUD, and Printed captures console output, where the host reports opened links and
    /// quitting.
    /// </summary>
    public class StartupTests
    {
        /// <summary>
        /// Resolved on every access rather than kept in a field, so after a restart it returns
        /// whatever the container holds then.
        /// </summary>
        private static ViewManager Views => SC.Resolve<ViewManager>();

        /// <summary>
        /// The gender is spliced into the handler name, so only "Male" and "Female" reach real
        /// methods. The waits give the panel's steps time to appear before the next tap.
        /// </summary>
        private static void CreatePlayer(string gender, string name)
        {
            TestGame.Run("wait 3", "tap CreatePlayerPanelView.On" + gender + "ButtonClick", "tap CreatePlayerPanelView.OnNextButtonClick",
                "wait 5", "type CreatePlayerPanelView.PlayerNameText " + name, "tap CreatePlayerPanelView.OnConfirmNameButtonClick",
                "wait 1", "tap CreatePlayerPanelView.OnConfirmPlayerButtonClick", "wait 2");
        }

        /// Set-up: closes the panels that opened at start (what's new and whatever its close or the
        /// first seconds bring up), top first, so the back key meets an empty panel list.
        private static void CloseStartPanels()
        {
            // The list is private, so it is read by reflection. The same List instance is then
            // watched shrinking as panels close.
            var list = (List<BasePanelView>)typeof(ViewManager).GetField("_DisplayPanelList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Views);
            // Each pass closes only the top panel and waits a second, because a close can open the
            // next panel. The cap of 10 stops a panel that keeps reopening from looping forever;
            // the assert below then fails the test.
            for (int i = 0; i < 10 && list.Count > 0; i++)
            {
                list[list.Count - 1].Close();
                TestGame.Run("wait 1");
            }
            Assert.Empty(list);
        }

        /// Runs the commands and returns what the game printed meanwhile.
        private static string Printed(params string[] lines)
        {
            // The old writer is kept so the console can be restored once the commands have run.
            var output = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                TestGame.Run(lines);
            }
            finally
            {
                // Restoring in finally keeps a throwing command from leaving later tests writing
                // into this test's StringWriter.
                Console.SetOut(output);
            }
            return writer.ToString();
        }

        [Fact]
        public void S1_NewSaveAsksForAPlayerAndASecondStartShowsTheSavedOne()
        {
            // The returned folder is reused below to start the game again on the same save.
            string dataDir = TestGame.Start();
            // Right after start only the loading screen is up. Three seconds later it has given
            // way to the HUD with the create-player panel on top, because this save has no player
            // yet.
            Assert.Contains("[LoadingScreenView]", TestGame.Screen());
            string screen = TestGame.Run("wait 3", "screen");
            Assert.DoesNotContain("[LoadingScreenView]", screen);
            Assert.Contains("[HUDView]", screen);
            Assert.Contains("[CreatePlayerPanelView]", screen);
            CreatePlayer("Female", "Ann");
            // Cash reads 15 after the restart, so the saved balance is the new player's 10 plus
            // these 5.
            TestGame.Service.EarnCash(5);

            TestGame.Start(dataDir);
            screen = TestGame.Run("wait 3", "screen");
            Assert.DoesNotContain("[CreatePlayerPanelView]", screen);
            Assert.Contains("CashText: 15", screen);
            Assert.Equal("Ann", TestGame.Service.UserData.Name);
        }

        [Fact]
        public void J3_CreatingThePlayerSavesNameGenderAndHead()
        {
            string dataDir = TestGame.Start();
            TestGame.Run("wait 3", "tap CreatePlayerPanelView.OnMaleButtonClick", "tap CreatePlayerPanelView.OnNextButtonClick", "wait 5");
            var panel = Views.CreatePlayerPanelView;
            // Both an empty name and a name of spaces alone must hide the confirm button, so
            // whitespace counts as empty.
            foreach (string blank in new[] { "", "   " })
            {
                panel.PlayerNameText.text = blank;
                TestGame.Run("tap CreatePlayerPanelView.OnInputFieldUpdated");
                Assert.False(panel.ConfirmNameButton.gameObject.activeSelf);
            }
            // The name is typed with surrounding spaces (" Bob ") and comes back as "Bob" after
            // the restart, so it is trimmed before it is saved.
            TestGame.Run("type CreatePlayerPanelView.PlayerNameText  Bob ", "tap CreatePlayerPanelView.OnConfirmNameButtonClick",
                "wait 1", "tap CreatePlayerPanelView.OnConfirmPlayerButtonClick", "wait 2");

            TestGame.Start(dataDir);
            var service = TestGame.Service;
            Assert.Equal("Bob", service.UserData.Name);
            Assert.Equal("Male", service.UserData.Gender);
            // Making a male player unlocks customization 106 and places it on the PlayerHead spot.
            // Creation also starts the first tutorial.
            Assert.True(service.GetUserCustomization(106).IsUnlocked);
            Assert.Equal(106, service.GetUserCustomizationSpot("PlayerHead").CustomizationId);
            Assert.True(service.IsTutorialStarted("IntroDialog"));
        }

        [Fact]
        public void J1_TheHudRedrawsEarnedAndSpentCurrencies()
        {
            TestGame.StartPlayed();
            TestGame.Service.EarnGem(7);
            TestGame.Service.SpendCurrency("Cash", 4);
            TestGame.Service.SpendCurrency("Coin", 500);
            string screen = TestGame.Screen();
            // From the totals, the played save starts with 50 gems (57 - 7), 10 cash (6 + 4) and
            // 1000 coin (500 + 500).
            Assert.Contains("GemText: 57", screen);
            Assert.Contains("CashText: 6", screen);
            Assert.Contains("CoinText: 500", screen);
        }

        [Fact]
        public void J2_HudMenusSwitchAndComeBack()
        {
            TestGame.StartPlayed();
            var hud = Views.HUDView;
            TestGame.Run("tap HUDView.OnRecipeButtonClick", "wait 1");
            Assert.Equal("Cook", hud.CurrentMenuType);
            // The cook menu has to be closed before the upgrade button is tapped, and the same
            // goes for upgrade before edit.
            TestGame.Run("tap HUDView.OnCloseCookMenuButtonClick", "tap HUDView.OnUpgradeButtonClick", "wait 1");
            Assert.True(hud.UpgradeMenuContainer.activeSelf);
            TestGame.Run("tap HUDView.OnCloseUpgradeMenuButtonClick", "tap HUDView.OnEditButtonClick", "wait 1");
            Assert.True(hud.EditMenuContainer.activeSelf);
            TestGame.Run("tap HUDView.OnCloseEditMenuButtonClick", "wait 1");
            // Closing the edit menu returns the HUD to the kitchen menu rather than leaving no
            // menu open.
            Assert.Equal("Kitchen", hud.CurrentMenuType);
            Assert.True(hud.KitchenMenuContainer.activeSelf);
            Assert.False(hud.EditMenuContainer.activeSelf);
        }

        [Fact]
        public void J54_FirstTutorialsFinishThroughContinueTaps()
        {
            TestGame.Start();
            CreatePlayer("Female", "Ann");
            Assert.Contains("NpcBubbleText: Welcome", TestGame.Run("wait 3", "screen"));
            // Two taps finish the first dialog. After the wait, the second dialog's bubble is
            // showing.
            TestGame.Run("tap TutorialView.OnContinueButtonClick", "wait 1", "tap TutorialView.OnContinueButtonClick", "wait 3");
            Assert.Contains("NpcBubbleText: Every dish", TestGame.Screen());
            TestGame.Run("tap TutorialView.OnContinueButtonClick", "wait 1");
            var service = TestGame.Service;
            Assert.True(service.IsTutorialFinished("IntroDialog"));
            Assert.True(service.IsTutorialFinished("IntroDialog2"));
            // Finishing both intro dialogs starts the cook-arrow tutorial, which shows no NPC
            // bubble.
            Assert.True(service.IsTutorialStarted("BubbleCookArrow"));
            Assert.DoesNotContain("NpcBubbleText", TestGame.Screen());
        }

        /// Waits for the dialog's text to be typed, then taps on.
        private static void Continue()
        {
            // The six-second wait lets the bubble text finish typing before the tap.
            TestGame.Run("wait 6", "tap TutorialView.OnContinueButtonClick", "wait 2");
        }

        private static bool DialogShown()
        {
            // The bubble's activeInHierarchy is checked, so a tutorial view that is up but showing
            // no bubble counts as no dialog.
            return TestGame.Active<TutorialView>().Any(x => x.NpcBubbleText.gameObject.activeInHierarchy);
        }

        [Fact]
        public void J54_TheDefaultToolFirstCookLeadsToTheShopAndTheChainEndsFinished()
        {
            TestGame.Start();
            CreatePlayer("Female", "Ann");
            var service = TestGame.Service;
            ((GameObject)Resources.Load("Views/UI/Tutorial/PreShopDialog")).GetComponent<TutorialView>().AnimateBubbleText = false;
            TestGame.Run("wait 1");
            Continue();
            Continue();
            TestGame.Run("tap WhatsNewPanelView.OnCloseButtonClick", "wait 1");
            // The popover list is searched for the first spot unlocked at diner level 1. The found
            // index gets 1 added because the "#n" selector counts from 1.
            string spot = "tap CookSpotPopoverView#" + (TestGame.Active<CookSpotPopoverView>().FindIndex(x => x.UserCookSpot.CookSpot.UnlockDinerLevel <= 1) + 1) + ".OnPopoverClick false";
            TestGame.Run(spot, "wait 1");
            // The first spot at level 1 opens with the default Small Pan tool.
            Assert.Contains("ToolNameText: Small Pan", TestGame.Screen());
            // Two ingredients are picked and the cook is started. The spot is then tapped again
            // during the cooking waits, and two results are served.
            TestGame.Run("tap GachaRecipePanelView.OnIngredientButtonClick 1", "tap GachaRecipePanelView.OnIngredientButtonClick 2",
                "tap GachaRecipePanelView.OnStartButtonClick", "wait 1", spot, "wait 3", spot, "wait 15",
                "tap GachaRecipeResultPanelView.OnServeButtonClick", "wait 15", "tap GachaRecipeResultPanelView.OnServeButtonClick", "wait 3");
            Assert.Contains("NpcBubbleText: We are running low on ingredients", TestGame.Run("wait 6", "screen"));
            // No chef challenge recipe counts as completed after these first cooks.
            Assert.DoesNotContain(service.UserChefChallengeRecipeList, x => x.Completed);

            Continue();
            TestGame.Run("tap HUDView.OnShopButtonClick", "wait 3");
            Continue();
            TestGame.Run("tap ShopPanelView.OnNormalGachaButtonClick", "wait 3");
            Continue();
            TestGame.Run("tap ShopGachaPanelView.OnIngredient1ButtonClick", "wait 1", "tap ShopGachaPanelView.OnClosePatternContainerClick", "wait 1");
            // The board is random: AddStepDialog shows only if fewer than two items are found
            // by the last step, so tiles are tapped until the results' FinishShopDialog is done.
            for (int i = 0; i < 80 && !service.IsTutorialFinished("FinishShopDialog"); i++)
            {
                // A showing dialog is tapped past first, so the board is tapped only while no
                // bubble covers it.
                if (DialogShown())
                {
                    Continue();
                }
                else if (TestGame.Active<ShopGachaTileView>().Any(x => !x.Shown))
                {
                    TestGame.Tap<ShopGachaTileView>(x => !x.Shown, "OnItemButtonClick");
                }
                // Half-second steps give each tile reveal or dialog time to appear before the next
                // check.
                TestGame.Run("wait 0.5");
            }
            Assert.True(service.IsTutorialFinished("FinishShopDialog"));
            TestGame.Run("wait 3");
            Continue();
            // The chef challenge button first opens a bubble of its own, which needs its own
            // continue tap before the tutorial dialog.
            TestGame.Run("tap HUDView.OnChefChallengeButtonClick", "wait 3", "tap ChefChallengeBubbleView.OnContinueButtonClick", "wait 2");
            Continue();
            TestGame.Run("tap ChefChallengePanelView.OnCloseButtonClick", "wait 2", "tap HUDView.OnUpgradeButtonClick", "wait 2",
                "tap ToolButtonElementView#1.OnToolButtonClick", "wait 2", "tap ToolElementView#2.OnToolButtonClick", "wait 2",
                "tap BuyToolPanelView.OnBuyButtonClick", "wait 3");
            Continue();
            // The upgrade menu is reopened for the booster step, and after the purchase the cook
            // spot is tapped once more to reach the last dialog.
            TestGame.Run("tap HUDView.OnUpgradeButtonClick", "wait 2", "tap HUDView.OnBoosterButtonClick", "wait 2",
                "tap BoosterElementView#3.OnBuyButtonClick", "wait 2", "tap BuyBoosterPanelView.OnBuyButtonClick", "wait 2",
                "tap EarnPanelView.OnConfirmButtonClick", "wait 1", "tap HUDView.OnCloseUpgradeMenuButtonClick", "wait 1", spot, "wait 1");
            Continue();
            // Every tutorial entry the user holds is finished at the end of the chain.
            Assert.All(service.UserTutorialDict.Values, x => Assert.Equal("Finished", x.ActionType));
            // With the chain finished, the HUD lists all five main buttons in this order.
            Assert.Contains("buttons: StarterPackButton, MainChefChallengeButton, MainCookbookButton, MainUpgradeButton, MainShopButton", TestGame.Screen());
        }

        [Fact]
        public void J46_OptionsOpenSettingsAndWhatsNew()
        {
            TestGame.StartPlayed();
            TestGame.Run("tap HUDView.OnOptionButtonClick", "wait 1", "tap OptionPanelView.OnSettingButtonClick", "wait 1");
            Assert.Contains("[SettingPanelView]", TestGame.Screen());
            // The settings panel is closed before what's new is opened, and the next assert checks
            // that it stays closed.
            TestGame.Run("tap SettingPanelView.OnCloseButtonClick", "tap OptionPanelView.OnWhatsNewButtonClick", "wait 1");
            string screen = TestGame.Screen();
            Assert.DoesNotContain("[SettingPanelView]", screen);
            Assert.Contains("VersionText: Version 1.0.0", screen);
        }

        [Fact]
        public void J48_MusicAndSoundToggleAndAreKept()
        {
            string dataDir = TestGame.StartPlayed();
            TestGame.Run("tap HUDView.OnOptionButtonClick", "wait 1", "tap OptionPanelView.OnSettingButtonClick");
            Assert.Contains("SoundText: Sound: On", TestGame.Screen());
            // A played save starts with sound at full volume.
            Assert.Equal(1f, SC.Resolve<SoundManager>().SoundVolume);
            TestGame.Run("tap SettingPanelView.OnMusicButtonClick");
            Assert.Contains("MusicText: Music: Off", TestGame.Screen());
            Assert.Equal(0f, SC.Resolve<SoundManager>().MusicVolume);
            // Opening a link is not carried out by the host. It is printed as "OpenURL: <link>",
            // so the check reads the captured output.
            Assert.Contains("OpenURL: https://go.onelink.me/FB_LINK_ID", Printed("tap SettingPanelView.OnFollowUsButtonClick"));

            TestGame.Start(dataDir);
            // The muted music is kept in PlayerPrefs and read back into SoundManager when the game
            // starts again.
            Assert.Equal(0f, PlayerPrefs.GetFloat("music_volume"));
            Assert.Equal(0f, SC.Resolve<SoundManager>().MusicVolume);
            // After the restart the music button turns music back on, so it toggles from the saved
            // state rather than from a default.
            TestGame.Run("wait 3", "tap HUDView.OnOptionButtonClick", "wait 1", "tap OptionPanelView.OnSettingButtonClick", "tap SettingPanelView.OnMusicButtonClick");
            Assert.Contains("MusicText: Music: On", TestGame.Screen());
        }

        [Fact]
        public void J49_LanguageChangeRelabelsAndIsKept()
        {
            string dataDir = TestGame.StartPlayed();
            TestGame.Run("tap HUDView.OnOptionButtonClick", "wait 1", "tap OptionPanelView.OnSettingButtonClick",
                "tap SettingPanelView.OnLanguageButtonClick", "tap SettingPanelView.OnFRButtonClick");
            string screen = TestGame.Screen();
            // Labels already on screen are relabelled right away, the "[FR]" prefix marking
            // translated text, including the locked-spot text outside the settings panel.
            Assert.Contains("MusicText: [FR] Music: [FR] On", screen);
            Assert.Contains("LockedText: [FR] Reach level", screen);

            TestGame.Start(dataDir);
            // The loading screen is already in French, so the saved language is in place before
            // the first screen is drawn.
            Assert.Contains("LoadingText: Chargement...", TestGame.Screen());
            Assert.Equal("FR", TestGame.Service.CurrentLanguage);
        }

        [Fact]
        public void J53_WhatsNewOpensItsNewsLinksAndSupportMail()
        {
            TestGame.StartPlayed();
            // The panels that open at start are closed first, so each back below acts on the
            // panels this test opens.
            CloseStartPanels();
            TestGame.Run("tap HUDView.OnOptionButtonClick", "wait 1", "tap OptionPanelView.OnWhatsNewButtonClick", "tap WhatsNewPanelView.OnOpenWhatsNewButtonClick");
            Assert.True(Views.WhatsNewPanelView.WhatsNewContainer.activeSelf);
            // The first back closes only the inner what's-new container and leaves the panel open.
            TestGame.Run("back");
            Assert.False(Views.WhatsNewPanelView.WhatsNewContainer.activeSelf);
            Assert.Contains("OpenURL: http", Printed("tap WhatsNewPanelView.OnTTBButtonClick"));
            string mail = Printed("tap WhatsNewPanelView.OnMailButtonClick");
            // The support mail is opened as a mailto link with a fixed subject and a body that
            // carries the game version.
            Assert.Contains("OpenURL: mailto:support@gamestudio.example?subject=Support%20For%20QUARENEX&body=", mail);
            // In the body the colon after "Version" is URL-encoded as %3a. The case is ignored
            // because an encoder may write %3A.
            Assert.Contains("Version%3a1.0.0", mail, StringComparison.OrdinalIgnoreCase);
            TestGame.Run("back");
            Assert.DoesNotContain("[WhatsNewPanelView]", TestGame.Screen());
        }

        [Fact]
        public void J55_BackKeyOnANewSave()
        {
            TestGame.Start();
            // Back does nothing on the loading screen.
            TestGame.Run("back");
            Assert.Contains("[LoadingScreenView]", TestGame.Screen());
            // Back during player creation neither closes the panel nor offers to quit.
            TestGame.Run("wait 3", "tap CreatePlayerPanelView.OnFemaleButtonClick", "back");
            Assert.Contains("[CreatePlayerPanelView]", TestGame.Screen());
            Assert.DoesNotContain("[QuitGamePanelView]", TestGame.Screen());
            // This time back is pressed in place of the final confirm-player tap.
            TestGame.Run("tap CreatePlayerPanelView.OnNextButtonClick", "wait 5", "type CreatePlayerPanelView.PlayerNameText Ann",
                "tap CreatePlayerPanelView.OnConfirmNameButtonClick", "wait 1", "back");
            Assert.Contains("[WhatsNewPanelView]", TestGame.Screen());
            TestGame.Run("wait 5");
            // Even so, after the wait the player is saved as "Ann" and the creation panel is gone.
            Assert.Equal("Ann", TestGame.Service.UserData.Name);
            Assert.DoesNotContain("[CreatePlayerPanelView]", TestGame.Screen());
            // Two backs close the panels that followed creation, and the tutorial goes on to its
            // second dialog.
            TestGame.Run("back", "wait 1", "back", "wait 3");
            Assert.Contains("NpcBubbleText: Every dish", TestGame.Screen());
        }

        [Fact]
        public void J55_BackKeyInAPlayedGame()
        {
            TestGame.StartPlayed();
            CloseStartPanels();
            // Back straight after the tap, before the panel has had a second to open, still leaves
            // the options panel open.
            TestGame.Run("tap HUDView.OnOptionButtonClick", "back", "wait 1");
            Assert.Contains("[OptionPanelView]", TestGame.Screen());
            TestGame.Run("back");
            Assert.DoesNotContain("[OptionPanelView]", TestGame.Screen());
            // Back from the edit menu returns the HUD to the kitchen menu and is used up by that,
            // so no quit panel opens.
            TestGame.Run("tap HUDView.OnEditButtonClick", "wait 1", "back");
            Assert.Equal("Kitchen", Views.HUDView.CurrentMenuType);
            Assert.DoesNotContain("[QuitGamePanelView]", TestGame.Screen());
            // With no panel and no sub-menu left, back offers to quit.
            TestGame.Run("back");
            Assert.Contains("[QuitGamePanelView]", TestGame.Screen());
        }

        [Fact]
        public void J56_QuitPanelNoClosesAndYesQuits()
        {
            TestGame.StartPlayed();
            CloseStartPanels();
            TestGame.Run("back", "tap QuitGamePanelView.OnNoButtonClick");
            Assert.DoesNotContain("[QuitGamePanelView]", TestGame.Screen());
            // The host prints "Quit" when the game asks to quit, so the captured output shows that
            // Yes quits.
            Assert.Contains("Quit", Printed("back", "tap QuitGamePanelView.OnYesButtonClick"));
        }

        [Fact]
        public void SpendingMoreThanTheBalanceIsRefused()
        {
            TestGame.StartPlayed();
            var service = TestGame.Service;
            bool spent = false;
            // The callback runs only if the amount can be paid. One more than the balance is
            // refused, while the exact balance below is allowed.
            Views.CheckCanSpendCurrency("Coin", service.UserData.UserCoin + 1, () => spent = true);
            Assert.False(spent);
            Assert.False(service.CanSpendCurrency("Cash", service.UserData.UserCash + 1));
            Views.CheckCanSpendCurrency("Coin", service.UserData.UserCoin, () => spent = true);
            Assert.True(spent);
        }

        [Fact]
        public void ARewardGroupGrantsEachOfItsRows()
        {
            TestGame.StartPlayed();
            var service = TestGame.Service;
            int coin = service.UserData.UserCoin, gem = service.UserData.UserGem;
            // Reward group 1002 has two rows, 500 coin and 5 gems, and both are granted by one
            // call.
            service.EarnRewardGroup(1002);
            Assert.Equal(coin + 500, service.UserData.UserCoin);
            Assert.Equal(gem + 5, service.UserData.UserGem);
        }

        [Fact]
        public void ATutorialStartsOnlyOnceAndAfterTheOneItRequires()
        {
            TestGame.Start();
            var service = TestGame.Service;
            // ShopButtonArrow cannot start before PreShopDialog has finished.
            Assert.False(service.CheckStartTutorial("ShopButtonArrow"));
            // CheckStartTutorial returns true only the first time, and false on any repeat.
            Assert.True(service.CheckStartTutorial("PreShopDialog"));
            Assert.False(service.CheckStartTutorial("PreShopDialog"));
            service.CheckFinishTutorial("PreShopDialog");
            // Finishing PreShopDialog starts ShopButtonArrow by itself, without a further
            // CheckStartTutorial call.
            Assert.True(service.IsTutorialStarted("ShopButtonArrow"));
            Assert.False(service.CheckStartTutorial("PreShopDialog"));
            // Every tutorial entry in memory has a stored row, so the dictionary and the store
            // hold the same count.
            Assert.Equal(service.UserTutorialDict.Count, UserTutorialDao.GetAll().Count());
        }

        [Fact]
        public void TheTickCountsGameTimeAndCatchesUpAfterARestart()
        {
            string dataDir = TestGame.Start();
            var userData = TestGame.Service.UserData;
            float start = userData.GameTime;
            TestGame.Run("wait 5");
            // Five waited seconds add exactly 5 to GameTime.
            Assert.Equal(start + 5, userData.GameTime);
            // The sign-out time is set one hour back and saved, so the next start sees an hour
            // away.
            userData.SignOutTime = DateTime.UtcNow.AddHours(-1);
            UserDataDao.Save(userData);

            TestGame.Start(dataDir);
            // 3600 seconds are caught up on top of the 5 already counted. The upper bound of +3607
            // leaves room for the restart's own first frames.
            Assert.InRange(TestGame.Service.UserData.GameTime, start + 3605, start + 3607);
        }
    }
}

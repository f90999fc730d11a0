/*
 * Holds inspector references to every world and UI view and coordinates them. LoadOthers
 * initialises the map and HUD through InitHUD, closes the loading screen and then opens at most
 * one start-up panel. InitHUD stores the user data that LoadOthers reads right after, so the two
 * must run in that order. Panels are kept in a shared display list through AddToDisplayPanelList
 * and RemoveFromDisplayPanelList, and OnBackButtonClick treats the last entry as the topmost panel
 * when deciding what the back key does. The remaining methods are shared helpers that pick
 * sprites, colour texts, fill description templates from the user service's text tables and gate
 * purchases.
 */
using System.Collections.Generic;
using System.Linq;
using QUARENEX.Business;
using QUARENEX.Helpers;
using QUARENEX.Services;
using QUARENEX.Views;
using Melsatra;
using MelsatraBackend.Models;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Managers
{
    public class ViewManager : MonoBehaviour
    {
        /// <summary>
        /// Reference taken from UserService in InitHUD and null before that, so LoadOthers reads it
        /// only after calling InitHUD.
        /// </summary>
        private UserData _userData;
        private UserService _UserService;
        public UserService UserService
        {
            get
            {
                // Resolved on first access and cached, so later reads skip the lookup; while the
                // lookup yields null, every read tries again.
                if (_UserService == null)
                {
                    _UserService = SC.Resolve<UserService>();
                }

                return _UserService;
            }
        }

        /// <summary>
        /// UIAtlas supplies interface icons, stars and player hat, head and body sprites;
        /// DecorationAtlas supplies the other customizations; RecipeAtlas supplies dishes.
        /// </summary>
        [Header("Atlas")] public Atlas UIAtlas;
        public Atlas DecorationAtlas;
        public Atlas RecipeAtlas;

        [Header("World Views")] public MapView MapView = null;

        [Header("UI Views")] public AnimatedBackgroundView AnimatedBackgroundView = null;
        public HUDView HUDView = null;
        public PlayerSkillPanelView PlayerSkillPanelView = null;
        public ToolPanelView ToolPanelView = null;
        public BoosterPanelView BoosterPanelView = null;
        public RecipeIndexPanelView RecipeIndexPanelView = null;
        public RecipePanelView RecipePanelView = null;
        public IngredientPanelView IngredientPanelView = null;
        public AchievementPanelView AchievementPanelView = null;
        public ShopPanelView ShopPanelView = null;
        public ShopGachaPanelView ShopGachaPanelView = null;
        public DecorationPanelView DecorationPanelView = null;
        public PlayerCustomizationPanelView PlayerCustomizationPanelView = null;
        public OptionPanelView OptionPanelView = null;
        public SettingPanelView SettingPanelView = null;
        public ServerMailPanelView ServerMailPanelView = null;
        public StoreProductPanelView StoreProductPanelView = null;
        public RecipeProgressPanelView RecipeProgressPanelView = null;
        public GachaRecipePanelView GachaRecipePanelView = null;
        public SelectToolPanelView SelectToolPanelView = null;
        public TriggerEventPanelView TriggerEventPanelView = null;
        public TriggerEventResultPanelView TriggerEventResultPanelView = null;
        public GachaRecipeResultPanelView GachaRecipeResultPanelView = null;
        public ChefChallengePanelView ChefChallengePanelView = null;
        public ChefChallengeBubbleView ChefChallengeBubbleView = null;
        public ShopSlotPanelView ShopSlotPanelView = null;
        public BuyCustomizationPanelView BuyCustomizationPanelView = null;
        public BuyBoosterPanelView BuyBoosterPanelView = null;
        public BuyToolPanelView BuyToolPanelView = null;
        public NotEnoughGemPanelView NotEnoughGemPanelView = null;
        public EarnPanelView EarnPanelView = null;
        public DinerLevelMaxPanelView DinerLevelMaxPanelView = null;
        public IngredientFullPanelView IngredientFullPanelView = null;
        public DinerLevelUpPanelView DinerLevelUpPanelView = null;
        public RecipeDetailPanelView RecipeDetailPanelView = null;

        public ChefChallengeRecipeDetailPanelView ChefChallengeRecipeDetailPanelView = null;
        public FacebookConnectPanelView FacebookConnectPanelView = null;
        public FacebookSavePanelView FacebookSavePanelView = null;
        public FacebookRestorePanelView FacebookRestorePanelView = null;
        public AlertPanelView AlertPanelView = null;
        public YesNoAlertPanelView YesNoAlertPanelView = null;
        public InfoPanelView InfoPanelView = null;
        public ProfilePanelView ProfilePanelView = null;
        public StarterPackPanelView StarterPackPanelView = null;
        public NoAdsPanelView NoAdsPanelView = null;
        public FoodQuizPanelView FoodQuizPanelView = null;
        public FoodQuizResultPanelView FoodQuizResultPanelView = null;
        public OldServeTransitionOverlayView ChefChallengeTransitionOverlayView = null;
        public WhatsNewPanelView WhatsNewPanelView = null;
        public QuitGamePanelView QuitGamePanelView = null;
        public CreatePlayerPanelView CreatePlayerPanelView = null;
        public PetIntroPanelView PetIntroPanelView = null;
        public NpcIntroPanelView NpcIntroPanelView = null;
        public RateUsPanelView RateUsPanelView = null;
        public LoadingTextView LoadingTextView = null;
        public LoadingScreenView LoadingScreenView = null;
        public CloudActionPanelView CloudActionPanelView = null;
        public GameOverlayView GameOverlayView = null;

        [Header("Tutorial")] public TutorialListView TutorialListView = null;

        [Header("Canvas")] public Canvas CanvasUI = null;

        /// <summary>
        /// Ordered stack of open panels; OnBackButtonClick treats the last element as the one on
        /// top.
        /// </summary>
        private List<BasePanelView> _DisplayPanelList;

        public void InitLoadingScreen()
        {
            // The object is activated before Init so that Init runs on an active object.
            LoadingScreenView.gameObject.SetActive(true);
            LoadingScreenView.Init();
        }

        public void ShowSpawnPoolParentViews()
        {
            // Only activates these three views; their Init calls come later in InitHUD.
            HUDView.gameObject.SetActive(true);
            GameOverlayView.gameObject.SetActive(true);
            TutorialListView.gameObject.SetActive(true);
        }

        public void Init(IList<int> previousVersion)
        {
            LoadOthers();
        }

        public void InitHUD()
        {
            // Must be set before LoadOthers reads _userData; LoadOthers calls InitHUD first, so
            // the field is in place in time.
            _userData = UserService.UserData;

            HUDView.Init();
            GameOverlayView.Init();
            TutorialListView.Init();

            // A player whose name is null or empty gets the creation panel on top of the freshly
            // initialised HUD.
            if (string.IsNullOrEmpty(_userData.Name))
            {
                CreatePlayerPanelView.Show();
                CreatePlayerPanelView.Init();
            }
        }

        public void LoadOthers()
        {
            // The map is initialised before the HUD. After that the loading screen closes and
            // unused assets are released, once the scene views are built.
            MapView.Init();
            InitHUD();

            LoadingScreenView.PlayCloseAnimation();
            Resources.UnloadUnusedAssets();

            // At most one start-up panel opens, in priority order: a pending diner level-up, then
            // a completable chef challenge (initialised with null), then the what's-new panel,
            // which is skipped while a tutorial is active.
            if (_userData.ShowDinerLevelUp)
            {
                DinerLevelUpPanelView.Show();
                DinerLevelUpPanelView.Init();
            }
            else if (UserService.CanCompleteChefChallenge())
            {
                ChefChallengePanelView.Show();
                ChefChallengePanelView.Init(null);
            }
            else if (!UserService.HasTutorialActivated())
            {
                WhatsNewPanelView.Show(false);
                WhatsNewPanelView.Init();
            }

            // Texts are refreshed last, after any start-up panel has opened.
            RefreshLanguage();
        }

        public bool IsKitchenMap()
        {
            // activeSelf reads only the container's own flag, so this reports the kitchen map even
            // when a parent object is inactive.
            return MapView.KitchenContainer.activeSelf;
        }

        public void ResumeMapMusic()
        {
            // Always restarts the kitchen background track, whichever map is showing.
            HUDView.SoundManager.PlayMusic("BG_kitchen");
        }

        public void ShowAnimatedBackground(string colorCode, int depth = 0)
        {
            AnimatedBackgroundView.ShowAnimatedBackground(colorCode, depth);
        }

        public void HideAnimatedBackground()
        {
            AnimatedBackgroundView.HideAnimatedBackground();
        }

        public void OnStoreProductPanelShown()
        {
            // Clears the screen for the store panel in three steps. The HUD switches to the
            // Kitchen menu unless Edit or Upgrade is current. Each listed panel that is open gets
            // closed. Finally the blue background is shown at depth 3.
            if (HUDView.CurrentMenuType != "Edit" && HUDView.CurrentMenuType != "Upgrade")
            {
                HUDView.ToggleMenu("Kitchen", false);
            }

            if (AchievementPanelView.gameObject.activeSelf)
            {
                AchievementPanelView.Close();
            }

            if (ProfilePanelView.gameObject.activeSelf)
            {
                ProfilePanelView.Close();
            }

            if (RecipeIndexPanelView.gameObject.activeSelf)
            {
                RecipeIndexPanelView.Close();
            }

            if (RecipePanelView.gameObject.activeSelf)
            {
                RecipePanelView.Close();
            }

            if (IngredientPanelView.gameObject.activeSelf)
            {
                IngredientPanelView.Close();
            }

            if (OptionPanelView.gameObject.activeSelf)
            {
                OptionPanelView.Close();
            }

            if (SettingPanelView.gameObject.activeSelf)
            {
                SettingPanelView.Close();
            }

            ShowAnimatedBackground("Blue", 3);
        }

        public void OnStoreProductPanelClosed()
        {
            // Restores what the store panel covered, checking in order. Skill, tool or booster
            // panels get the purple background at depth 0. The decoration panel gets blue at depth
            // 2. Otherwise the background hides, and the kitchen music resumes unless the edit
            // menu or a shop panel is still open. Each early return skips the later checks, so
            // music is touched only in the last case.
            if (PlayerSkillPanelView.gameObject.activeSelf ||
                ToolPanelView.gameObject.activeSelf
                || BoosterPanelView.gameObject.activeSelf)
            {
                ShowAnimatedBackground("Purple", 0);
                return;
            }

            if (DecorationPanelView.gameObject.activeSelf)
            {
                ShowAnimatedBackground("Blue", 2);
                return;
            }

            HideAnimatedBackground();

            if (HUDView.CurrentMenuType == "Edit"
                || ShopPanelView.gameObject.activeSelf
                || ShopGachaPanelView.gameObject.activeSelf)
            {
                return;
            }

            ResumeMapMusic();
        }

        public Sprite GetCustomizationSprite(int customizationId)
        {
            var customization = UserService.GetCustomization(customizationId);
            // KitchenBackground icons carry an icon_ prefix in DecorationAtlas, so Icon "x" looks
            // up "icon_x". Hat, head and body come from UIAtlas. Any other type uses the bare name
            // in DecorationAtlas.
            switch (customization.CustomizationType)
            {
                case "KitchenBackground":
                    return DecorationAtlas.GetSprite("icon_" + customization.Icon);
                case "PlayerHat":
                case "PlayerHead":
                case "PlayerBody":
                    return UIAtlas.GetSprite(customization.Icon);
                default:
                    return DecorationAtlas.GetSprite(customization.Icon);
            }
        }

        public Sprite GetRecipeSprite(string recipeIcon)
        {
            var recipeSprite = RecipeAtlas.GetSprite(recipeIcon);
            // A missing recipe icon falls back to the recipe_dummy sprite, so callers get a
            // placeholder instead of null as long as that sprite exists.
            return recipeSprite != null ? recipeSprite : RecipeAtlas.GetSprite("recipe_dummy");
        }

        public void UpdateRecipeIconPosition(Image recipeIcon, Image recipeMaskOutline = null)
        {
            var iconRectTransform = recipeIcon.GetComponent<RectTransform>();
            // Sprite.pivot is in pixels, so the icon is shifted by 70 minus its pivot height: a
            // pivot.y of 30 places it at y 40. The outline gets the negated offset, y -40 in that
            // case.
            iconRectTransform.anchoredPosition = new Vector2(0f, 70f - recipeIcon.sprite.pivot.y);
            if (recipeMaskOutline != null)
            {
                var outlineRectTransform = recipeMaskOutline.GetComponent<RectTransform>();
                outlineRectTransform.anchoredPosition = new Vector2(0f, recipeIcon.sprite.pivot.y - 70f);
            }
        }

        /// <summary>
        /// Always sets exactly five stars, so starList needs at least five entries. Star i is
        /// filled when value is at least i. A value of 3 fills stars one to three and empties four
        /// and five; 0 or below leaves all five empty, and 5 or more fills all. Achievements use
        /// their own pair of sprite names.
        /// </summary>
        public void UpdateStarList(int value, List<Image> starList, bool isAchievement = false)
        {
            if (isAchievement)
            {
                for (var i = 1; i <= 5; i++)
                {
                    starList[i - 1].sprite =
                        UIAtlas.GetSprite(value >= i ? "achievement_icon_star" : "achievement_icon_star_empty");
                }

                return;
            }

            for (var i = 1; i <= 5; i++)
            {
                starList[i - 1].sprite = UIAtlas.GetSprite(value >= i ? "icon_star" : "icon_star_empty");
            }
        }

        public void UpdateRarityText(Text text, int rarity)
        {
            // Only rarities 1 to 3 change the colour. Any other value keeps the text's current
            // colour, but the label is still looked up and written.
            switch (rarity)
            {
                case 1:
                    text.color = TextColor.Common;
                    break;
                case 2:
                    text.color = TextColor.Rare;
                    break;
                case 3:
                    text.color = TextColor.Epic;
                    break;
            }

            text.text = UserService.GetOtherText("Rarity", rarity);
        }

        public void UpdateRarityColor(Text text, int recipeRarity)
        {
            // Same colour mapping as UpdateRarityText, without touching the label.
            switch (recipeRarity)
            {
                case 1:
                    text.color = TextColor.Common;
                    break;
                case 2:
                    text.color = TextColor.Rare;
                    break;
                case 3:
                    text.color = TextColor.Epic;
                    break;
            }
        }

        public void UpdateCurrencyText(Text text, string currencyType)
        {
            // Unknown currency types leave the colour unchanged.
            switch (currencyType)
            {
                case "Coin":
                    text.color = TextColor.Coin;
                    break;
                case "Gem":
                    text.color = TextColor.Gem;
                    break;
                case "Cash":
                    text.color = TextColor.Cash;
                    break;
                case "MagicPowder":
                    text.color = TextColor.MagicPowder;
                    break;
            }
        }

        public void UpdateBuyCurrencyText(Text text, string currencyType)
        {
            // Buy variant with its own colours. It has no MagicPowder case, so that type keeps its
            // current colour here.
            switch (currencyType)
            {
                case "Coin":
                    text.color = TextColor.CoinBuy;
                    break;
                case "Gem":
                    text.color = TextColor.GemBuy;
                    break;
                case "Cash":
                    text.color = TextColor.CashBuy;
                    break;
            }
        }

        public string GetPlayerSkillDescription(UserPlayerSkill userPlayerSkill, bool showNext = false)
        {
            // Fills the [AMOUNT] and [PERCENTAGE] placeholders of the skill's text template.
            // [PERCENTAGE] is the amount times 100, so a fractional amount reads as a percent.
            var playerSkillDescription =
                UserService.GetOtherText("PlayerSkillDescription", userPlayerSkill.PlayerSkillId);
            // Uses the current level unless there is none or showNext asks for the upcoming one.
            // The else branch then reads NextPlayerSkillLevel, so that level has to exist in those
            // cases.
            if (userPlayerSkill.CurrentPlayerSkillLevel != null && !showNext)
            {
                playerSkillDescription = playerSkillDescription.Replace("[AMOUNT]",
                    userPlayerSkill.CurrentPlayerSkillLevel.Amount.ToString());
                playerSkillDescription = playerSkillDescription.Replace("[PERCENTAGE]",
                    (userPlayerSkill.CurrentPlayerSkillLevel.Amount * 100).ToString());
            }
            else
            {
                playerSkillDescription = playerSkillDescription.Replace("[AMOUNT]",
                    userPlayerSkill.NextPlayerSkillLevel.Amount.ToString());
                playerSkillDescription = playerSkillDescription.Replace("[PERCENTAGE]",
                    (userPlayerSkill.NextPlayerSkillLevel.Amount * 100).ToString());
            }

            return playerSkillDescription;
        }

        public string GetCustomizationDescription(UserCustomization userCustomization)
        {
            // Same placeholder filling as GetPlayerSkillDescription, using the customization's
            // bonus amount.
            var customizationDescription =
                UserService.GetOtherText("CustomizationDescription", userCustomization.CustomizationId);
            customizationDescription =
                customizationDescription.Replace("[AMOUNT]", userCustomization.Customization.BonusAmount.ToString());
            customizationDescription = customizationDescription.Replace("[PERCENTAGE]",
                (userCustomization.Customization.BonusAmount * 100).ToString());
            return customizationDescription;
        }

        public string GetBoosterDescription(StoreProduct storeProduct)
        {
            // Only the first reward of the product's reward group feeds the text. First throws if
            // that group has no rewards.
            var reward = UserService.GetRewardList(storeProduct.RewardGroup).First();
            var storeProductDescription =
                UserService.GetOtherText("StoreProductDescription", storeProduct.StoreProductId);
            // For an integer RewardDuration of 90000, [HOUR] becomes 25 and [DAY] 1, since each
            // integer division truncates.
            var rewardHourDuration = reward.RewardDuration / 60 / 60;
            var rewardDayDuration = reward.RewardDuration / 60 / 60 / 24;
            storeProductDescription =
                storeProductDescription.Replace("[HOUR]", rewardHourDuration.ToString());
            storeProductDescription =
                storeProductDescription.Replace("[DAY]", rewardDayDuration.ToString());
            storeProductDescription =
                storeProductDescription.Replace("[AMOUNT]", reward.RewardAmount.ToString());
            return storeProductDescription;
        }

        public string GetBuffDescription(int buffId, int buffDuration)
        {
            var buffDescription =
                UserService.GetOtherText("BuffDescription", buffId);
            // buffDuration is in seconds and integer division truncates: 90000 gives 25 hours, 1
            // day and 1500 minutes. Each unit fills its own placeholder, so a template can show
            // whichever it needs.
            var buffHourDuration = buffDuration / 3600;
            var buffDayDuration = buffDuration / 86400;
            buffDescription = buffDescription.Replace("[HOUR]", buffHourDuration.ToString());
            buffDescription = buffDescription.Replace("[DAY]", buffDayDuration.ToString());
            buffDescription = buffDescription.Replace("[MINUTE]", (buffDuration / 60).ToString());
            return buffDescription;
        }

        public void CheckCanSpendCurrency(string currencyType, int currencyAmount, System.Action successCallback)
        {
            // Runs successCallback only when the user service allows the spend. A Gem shortfall
            // opens the not-enough-gem panel with the required amount; a shortfall in any other
            // currency does nothing.
            if (UserService.CanSpendCurrency(currencyType, currencyAmount))
            {
                successCallback();
                return;
            }

            if (currencyType != "Gem") return;
            NotEnoughGemPanelView.Show();
            NotEnoughGemPanelView.Init(currencyAmount);
        }

        public string GetTweenerText(Text textField, string originalText)
        {
            // Double breaks become paragraph breaks, and single breaks are dropped, joining the
            // pieces with nothing between them. CRLF forms are handled before lone CR and LF, and
            // each double form before its single form, so a pair is never split into two breaks.
            // Example: "A\r\nB\r\n\r\nC" becomes "AB", a newline, then "C".
            var tempText = originalText.Replace("\r\n\r\n", "[NEW_LINE]");
            tempText = tempText.Replace("\r\n", string.Empty);
            tempText = tempText.Replace("\r\r", "[NEW_LINE]");
            tempText = tempText.Replace("\r", string.Empty);
            tempText = tempText.Replace("\n\n", "[NEW_LINE]");
            tempText = tempText.Replace("\n", string.Empty);
            tempText = tempText.Replace("[NEW_LINE]", System.Environment.NewLine);

            // The normalised text is laid out in the field so that the returned string can carry
            // an explicit break at every point where the Text component wraps; text revealed bit
            // by bit then keeps its final line layout.
            textField.text = tempText;
            // Forces a layout pass so cachedTextGenerator holds the wrapped lines for the field's
            // current width and font; without it the line data could describe earlier text.
            Canvas.ForceUpdateCanvases();

            tempText = string.Empty;
            // Each line runs from its start index to the next line's start, or to the end of the
            // text for the last line. Trailing whitespace is trimmed, and a newline goes between
            // lines but not after the last.
            for (var i = 0; i < textField.cachedTextGenerator.lines.Count; i++)
            {
                var lineStart = textField.cachedTextGenerator.lines[i].startCharIdx;
                var lineEnd = i == textField.cachedTextGenerator.lines.Count - 1
                    ? textField.text.Length
                    : textField.cachedTextGenerator.lines[i + 1].startCharIdx;
                var lineLength = lineEnd - lineStart;
                tempText += textField.text.Substring(lineStart, lineLength).TrimEnd();
                if (i < textField.cachedTextGenerator.lines.Count - 1)
                {
                    tempText += System.Environment.NewLine;
                }
            }

            // The field is left empty; only the returned string carries the laid-out text.
            textField.text = string.Empty;
            return tempText;
        }

        /// <summary>
        /// Created on first use, so reads through this property never see null.
        /// </summary>
        private List<BasePanelView> DisplayPanelList => _DisplayPanelList ?? (_DisplayPanelList = new List<BasePanelView>());

        public void AddToDisplayPanelList(BasePanelView basePanelView)
        {
            // Duplicates are allowed, and List.Remove takes out only the first match, so a panel
            // added twice stays listed after one removal.
            DisplayPanelList.Add(basePanelView);
        }

        public void RemoveFromDisplayPanelList(BasePanelView basePanelView)
        {
            DisplayPanelList.Remove(basePanelView);
        }

        public bool HasDisplayPanel()
        {
            return DisplayPanelList.Count > 0;
        }

        /// <summary>
        /// Decides what the back key does, checking in a fixed order and stopping at the first
        /// match. A showing loading screen or transition overlay swallows the key. An active
        /// tutorial takes it over completely. Otherwise the topmost listed panel handles it. With
        /// no panels, an open edit menu closes, and failing that the quit panel opens.
        /// </summary>
        public void OnBackButtonClick()
        {
            if (LoadingScreenView != null && LoadingScreenView.IsShowing())
            {
                return;
            }

            if (GameOverlayView.TransitionOverlay.activeSelf)
            {
                return;
            }

            // When the player creation panel shows, back confirms only if the confirm button is
            // visible and otherwise does nothing; either way the key is used up.
            if (CreatePlayerPanelView != null && CreatePlayerPanelView.IsShowing())
            {
                if (CreatePlayerPanelView.ConfirmPlayerButton.gameObject.activeSelf)
                {
                    CreatePlayerPanelView.OnConfirmPlayerButtonClick();
                }
                return;
            }

            // During a tutorial the panel stack is ignored. A tutorial with an NPC bubble is
            // advanced; otherwise back toggles the quit panel open or closed.
            if (UserService.HasTutorialActivated())
            {
                var tutorialView = TutorialListView.GetComponentInChildren<TutorialView>();
                if (tutorialView != null && tutorialView.NpcBubble != null)
                {
                    tutorialView.OnContinueButtonClick();
                }
                else
                {
                    if (QuitGamePanelView.gameObject.activeSelf)
                    {
                        QuitGamePanelView.Close();
                    }
                    else
                    {
                        QuitGamePanelView.Init();
                        QuitGamePanelView.Show();
                    }
                }

                return;
            }

            // Panels with inner containers close the innermost open one first. Panels with a
            // confirm or collect step react only when that button is visible, so back never skips
            // a step the player has to take.
            if (DisplayPanelList.Count > 0)
            {
                var lastPanelIndex = DisplayPanelList.Count - 1;
                if (DisplayPanelList[lastPanelIndex] == EarnPanelView)
                {
                    EarnPanelView.OnConfirmButtonClick();
                    return;
                }

                if (DisplayPanelList[lastPanelIndex] == FoodQuizResultPanelView)
                {
                    if (FoodQuizResultPanelView.ConfirmButton.gameObject.activeSelf)
                    {
                        FoodQuizResultPanelView.OnConfirmButtonClick();
                    }

                    return;
                }

                if (DisplayPanelList[lastPanelIndex] == TriggerEventResultPanelView)
                {
                    TriggerEventResultPanelView.OnCollectButtonClick();
                    return;
                }

                if (DisplayPanelList[lastPanelIndex] == PlayerSkillPanelView)
                {
                    if (PlayerSkillPanelView.UpgradeContainer.activeSelf)
                    {
                        PlayerSkillPanelView.OnCloseUpgradeContainerButtonClick();
                    }
                    else
                    {
                        PlayerSkillPanelView.OnCloseButtonClick();
                    }

                    return;
                }

                if (DisplayPanelList[lastPanelIndex] == IngredientPanelView)
                {
                    if (IngredientPanelView.UpgradeContainer.activeSelf)
                    {
                        IngredientPanelView.OnCloseUpgradeContainerButtonClick();
                    }
                    else
                    {
                        IngredientPanelView.OnCloseButtonClick();
                    }

                    return;
                }

                if (DisplayPanelList[lastPanelIndex] == DecorationPanelView)
                {
                    DecorationPanelView.OnBackButtonClick();
                    return;
                }

                if (DisplayPanelList[lastPanelIndex] == ShopGachaPanelView)
                {
                    if (ShopGachaPanelView.PatternContainer.activeSelf)
                    {
                        ShopGachaPanelView.OnClosePatternContainerClick();
                        return;
                    }

                    if (ShopGachaPanelView.RetryContainer.activeSelf)
                    {
                        ShopGachaPanelView.OnCloseRetryButtonClick();
                        return;
                    }

                    if (ShopGachaPanelView.ResultContainer.activeSelf)
                    {
                        ShopGachaPanelView.OnConfirmResultButtonClick();
                    }

                    return;
                }

                if (DisplayPanelList[lastPanelIndex] == RecipePanelView)
                {
                    RecipePanelView.OnBackButtonClick();
                    return;
                }

                if (DisplayPanelList[lastPanelIndex] == GachaRecipePanelView)
                {
                    if (GachaRecipePanelView.DishInfoContainer.activeSelf)
                    {
                        GachaRecipePanelView.OnCloseDishInfoContainerButtonClick();
                    }
                    else if (GachaRecipePanelView.MagicPowderInfoContainer.activeSelf)
                    {
                        GachaRecipePanelView.OnCloseMagicPowderInfoContainerButtonClick();
                    }
                    else if (GachaRecipePanelView.ToolContainer.activeSelf)
                    {
                        GachaRecipePanelView.OnCloseToolContainerButtonClick();
                    }
                    else
                    {
                        GachaRecipePanelView.OnCloseButtonClick();
                    }

                    return;
                }

                if (DisplayPanelList[lastPanelIndex] == GachaRecipeResultPanelView)
                {
                    if (GachaRecipeResultPanelView.ConfirmButton.gameObject.activeSelf)
                    {
                        GachaRecipeResultPanelView.OnConfirmButtonClick();
                    }

                    return;
                }

                if (DisplayPanelList[lastPanelIndex] == ChefChallengeBubbleView)
                {
                    ChefChallengeBubbleView.OnContinueButtonClick();
                    return;
                }

                if (DisplayPanelList[lastPanelIndex] == ChefChallengePanelView)
                {
                    // While the challenge can't be completed, back closes the reward view if it is
                    // open, else the panel. Once it can be completed, back only presses Complete
                    // when both its container and button are visible.
                    if (!UserService.CanCompleteChefChallenge())
                    {
                        if (ChefChallengePanelView.ChallengeRewardContainer.activeSelf)
                        {
                            ChefChallengePanelView.OnCloseChallengeRewardButtonClick();
                        }
                        else
                        {
                            ChefChallengePanelView.OnCloseButtonClick();
                        }

                        return;
                    }

                    if (ChefChallengePanelView.CompleteContainer.gameObject.activeSelf
                        && ChefChallengePanelView.CompleteButton.gameObject.activeSelf)
                    {
                        ChefChallengePanelView.OnCompleteButtonClick();
                    }

                    return;
                }

                if (DisplayPanelList[lastPanelIndex] == DinerLevelUpPanelView)
                {
                    if (DinerLevelUpPanelView.ConfirmButton.gameObject.activeSelf)
                    {
                        DinerLevelUpPanelView.OnConfirmButtonClick();
                    }

                    return;
                }

                if (DisplayPanelList[lastPanelIndex] == WhatsNewPanelView)
                {
                    if (WhatsNewPanelView.WhatsNewContainer.activeSelf)
                    {
                        WhatsNewPanelView.OnCloseWhatsNewButtonClick();
                    }
                    else
                    {
                        WhatsNewPanelView.OnCloseButtonClick();
                    }

                    return;
                }

                if (DisplayPanelList[lastPanelIndex] == TriggerEventPanelView)
                {
                    if (TriggerEventPanelView.ConfirmButton.gameObject.activeSelf)
                    {
                        TriggerEventPanelView.OnConfirmButtonClick();
                    }

                    return;
                }

                if (DisplayPanelList[lastPanelIndex] == FacebookConnectPanelView)
                {
                    // With the connect view open, back closes the panel; otherwise it confirms.
                    if (FacebookConnectPanelView.ConnectContainer.activeSelf)
                    {
                        FacebookConnectPanelView.OnCloseButtonClick();
                    }
                    else
                    {
                        FacebookConnectPanelView.OnConfirmButtonClick();
                    }

                    return;
                }

                // These panels ignore back entirely while on top.
                if (DisplayPanelList[lastPanelIndex] == FoodQuizPanelView ||
                    DisplayPanelList[lastPanelIndex] == PetIntroPanelView ||
                    DisplayPanelList[lastPanelIndex] == ChefChallengeTransitionOverlayView ||
                    DisplayPanelList[lastPanelIndex] == FacebookSavePanelView ||
                    DisplayPanelList[lastPanelIndex] == FacebookRestorePanelView)
                {
                    return;
                }

                if (DisplayPanelList[lastPanelIndex] == NpcIntroPanelView)
                {
                    if (NpcIntroPanelView.ConfirmButton.gameObject.activeSelf)
                    {
                        NpcIntroPanelView.OnConfirmButtonClick();
                    }

                    return;
                }

                if (DisplayPanelList[lastPanelIndex] == CloudActionPanelView)
                {
                    if (CloudActionPanelView.CloseButton.gameObject.activeSelf)
                    {
                        CloudActionPanelView.OnCloseButtonClick();
                    }

                    return;
                }

                // Any other panel on top closes through its own close handler.
                DisplayPanelList[lastPanelIndex].OnCloseButtonClick();
                return;
            }

            // With no panels listed, the edit menu closes first, and only a plain map screen opens
            // the quit panel, initialised before it is shown.
            if (HUDView.EditMenuContainer.activeSelf)
            {
                HUDView.OnCloseEditMenuButtonClick();
                return;
            }

            QuitGamePanelView.Init();
            QuitGamePanelView.Show();
        }

        public void OpenFacebookLink()
        {
            Application.OpenURL("https://go.onelink.me/FB_LINK_ID?pid=quarenex");
        }

        public void OpenTTBLink()
        {
            // Each of these link methods opens a fixed external link through Application.OpenURL.
            Application.OpenURL("https://go.onelink.me/TTB_LINK_ID?pid=quarenex");
        }

        public void OpenEVLLink()
        {
            Application.OpenURL("https://go.onelink.me/EVL_LINK_ID?pid=quarenex");
        }

        public void OpenREDLink()
        {
            Application.OpenURL("https://go.onelink.me/RED_LINK_ID?pid=quarenex");
        }
        
        public void OpenMTDLink()
        {
            Application.OpenURL("https://go.onelink.me/MTD_LINK_ID?pid=quarenex");
        }

        public void OpenAppLink()
        {
            // The market scheme hands the app's package id to the Android store app.
            Application.OpenURL(@"market://details?id=com.melsatra.google.quarenex");
        }

        public void SendSupportMail()
        {
            var email = "support@gamestudio.example";
            // Subject and body are escaped separately and then joined into a mailto URI; the %20
            // sequences in the subject are already encoded spaces.
            var emailSubject = "Support%20For%20" +
                               EscapeURL(ApplicationDetails.CurrentDetails.IosInfo.ApplicationName);
            // A block of device details (UTC time, skin name, version, device identifier, model
            // and OS) heads the body, followed by a greeting line for the player to continue from.
            var emailDeviceDetails =
                "--------DO NOT DELETE!--------" + System.Environment.NewLine +
                " UTC Time:" + System.DateTime.UtcNow.ToUniversalTime() + System.Environment.NewLine +
                " Game:" + ApplicationDetails.CurrentDetails.SkinName + System.Environment.NewLine +
                " Version:" + ApplicationDetails.CurrentDetails.ApplicationVersion + System.Environment.NewLine +
                " Reference ID:" + SystemInfo.deviceUniqueIdentifier + System.Environment.NewLine +
                SystemInfo.deviceModel + " OS:" + SystemInfo.operatingSystem + System.Environment.NewLine +
                "--------DO NOT DELETE!--------" + System.Environment.NewLine;
            var emailBody = EscapeURL(emailDeviceDetails + "Dear Melsatra, " + System.Environment.NewLine);
            Debug.Log("mailto:" + email + "?subject=" + emailSubject + "&body=" + emailBody);
            Application.OpenURL("mailto:" + email + "?subject=" + emailSubject
                                + "&body=" + emailBody);
        }

        private string EscapeURL(string url)
        {
            return WWW.EscapeURL(url).Replace("+", "%20");
        }

        public void ShowLoadingText(bool show)
        {
            // Shows and then initialises the loading text, or closes it when show is false.
            if (show)
            {
                LoadingTextView.Show();
                LoadingTextView.Init();
                return;
            }

            LoadingTextView.Close();
        }

        public void RefreshLanguage()
        {
            // Only these four views are relabelled here; LoadOthers calls this after the start-up
            // panels open.
            HUDView.RefreshLanguage();
            OptionPanelView.RefreshLanguage();
            SettingPanelView.RefreshLanguage();
            GameOverlayView.RefreshLanguage();
        }
    }
}

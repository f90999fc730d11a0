/*
 * The game's rules and the player's state. Init loads every config table once and the user rows
 * (creating them from the config on first launch); the objects handed out are long-lived and
 * changed in place, raising change notification. Changes are saved through the user DAOs, and
 * UpdateSecond ticks game time once a second.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Melsatra.Data;
using QUARENEX.Business;
using QUARENEX.Models;
using UnityEngine;

namespace QUARENEX.Services
{
    /// <summary>
    /// Nothing here is usable until Init has run: apart from the missing-text set, every cache,
    /// dictionary and list below starts out null, and public members read them directly.
    /// </summary>
    public class UserService
    {
        /// <summary>
        /// These are the language codes that are accepted. Init falls back to "EN" for a stored or
        /// system code that is not in this array, and SetLanguage throws for one. The check is
        /// Array.IndexOf, so it is an exact, case-sensitive match.
        /// </summary>
        private static readonly string[] Languages = { "EN", "zhTW", "zhCN", "FR", "JP", "KR", "RU" };
        /// <summary>
        /// This is seven days in seconds (7 × 24 × 3600 = 604800). Init replays at most this much
        /// offline time, so a player who was away ten days has every countdown advanced by only
        /// seven.
        /// </summary>
        private const int MaxCatchUpSeconds = 7 * 24 * 3600;

        #region Config caches

        /// <summary>
        /// Each general config key maps to its value. LoadConfig keeps the first row when a key
        /// repeats. GetGeneralConfig indexes this dictionary directly, so asking for a key that has
        /// no row throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, float> _generalConfig;
        private Dictionary<int, Buff> _buffDict;
        private List<ChefChallengeRecipe> _chefChallengeRecipeList;
        private Dictionary<int, CookSpot> _cookSpotDict;
        private Dictionary<int, Customization> _customizationDict;
        private Dictionary<int, DinerLevel> _dinerLevelDict;
        private List<FoodQuizConfig> _foodQuizConfigList;
        private Dictionary<int, Ingredient> _ingredientDict;
        private List<IngredientGroupConfig> _ingredientGroupConfigList;
        private Dictionary<int, InventoryLevel> _inventoryLevelDict;
        private List<MagicPowderEffect> _magicPowderEffectList;
        private Dictionary<int, Npc> _npcDict;
        private Dictionary<int, PlayerSkill> _playerSkillDict;
        private List<PlayerSkillLevel> _playerSkillLevelList;
        private Dictionary<int, RecipeRating> _recipeRatingDict;
        /// <summary>
        /// Each reward group maps to its rewards, sorted by RewardId. EarnRewardGroup grants them
        /// in that order.
        /// </summary>
        private Dictionary<int, List<Reward>> _rewardDict;
        /// <summary>
        /// These rows are kept sorted by RemainTime, ascending. GetRushGem depends on that order
        /// when it picks the first row that covers a time.
        /// </summary>
        private List<RushGemConfig> _rushGemList;
        private Dictionary<int, ShopBuyConfig> _shopBuyConfigDict;
        private Dictionary<int, ShopGacha> _shopGachaDict;
        private List<ShopGachaBonus> _shopGachaBonusList;
        private List<ShopGachaConfig> _shopGachaConfigList;
        private Dictionary<int, ShopSlot> _shopSlotDict;
        private Dictionary<int, StarterPackConfig> _starterPackConfigDict;
        private List<TagGroupConfig> _tagGroupConfigList;
        private Dictionary<int, Tool> _toolDict;
        private List<ToolConfig> _toolConfigList;
        private Dictionary<int, TriggerEvent> _triggerEventDict;
        private List<TriggerEventOption> _triggerEventOptionList;
        private List<TriggerEventScene> _triggerEventSceneList;
        /// <summary>
        /// The text caches are keyed the way their getters look them up. Other texts use (type,
        /// reference id). Recipe texts use (recipe id, type), which is the reverse of
        /// GetRecipeText's parameter order. Tutorial texts use the tutorial name.
        /// </summary>
        private Dictionary<string, UIText> _uiText;
        private Dictionary<(string, int), OtherText> _otherText;
        private Dictionary<(int, string), RecipeText> _recipeText;
        private Dictionary<string, TutorialText> _tutorialText;
        private Dictionary<string, int> _tutorialNpc;
        /// <summary>
        /// This set holds the text keys that have already produced a warning. Text uses it to log
        /// each missing key once per UserService instance, not on every lookup.
        /// </summary>
        private readonly HashSet<string> _missingTexts = new HashSet<string>();

        #endregion

        #region User rows

        /// <summary>
        /// Each user row is held once and shared. The public lists that CreateUserRows builds hold
        /// the same objects as these dictionaries, so a change made through either is seen through
        /// both and is saved by SaveAll.
        /// </summary>
        private Dictionary<int, UserCookSpot> _userCookSpotDict;
        private Dictionary<int, UserChefChallengeRecipe> _userChefChallengeRecipeDict;
        private Dictionary<int, UserIngredient> _userIngredientDict;
        private Dictionary<int, UserShopSlot> _userShopSlotDict;
        private Dictionary<int, UserBuff> _userBuffDict;
        /// <summary>
        /// There is one tool spot per tool type. Rows are loaded in UserToolSpotId order, so when a
        /// type has more than one saved row, the earliest one is the one kept.
        /// </summary>
        private Dictionary<string, UserToolSpot> _userToolSpotDict;
        private Dictionary<string, UserCustomizationSpot> _userCustomizationSpotDict;
        private Dictionary<string, UserAchievement> _userAchievementDict;
        private Dictionary<int, UserStoreProduct> _userStoreProductDict;
        private Dictionary<int, UserTag> _userTagDict;
        private Dictionary<int, UserTriggerEvent> _userTriggerEventDict;
        private Dictionary<string, UserFirstOpen> _userFirstOpenDict;
        /// <summary>
        /// This is a list, not a dictionary, because the same tool or customization can be refunded
        /// more than once, and each refund is its own row.
        /// </summary>
        private List<UserRefund> _userRefundList;

        #endregion

        /// <summary>
        /// The constructor does no work. The caller must call Init before using any other member.
        /// </summary>
        public UserService()
        {
        }

        #region Init

        public void Init()
        {
            // The config must be loaded before the user rows are created, because CreateUserRows
            // builds missing rows from the config keys and defaults.
            LoadConfig();
            LoadUserRows();
            // Creation must come before linking. The lists that LinkUserRows walks are only
            // assigned at the end of CreateUserRows.
            CreateUserRows();
            LinkUserRows();
            // The handler is subscribed only after linking. The first-launch defaults set
            // DinerLevel and InventoryLevel, and running RefreshLevels then would read lists and
            // links that do not exist yet.
            UserData.PropertyChanged += OnUserDataPropertyChanged;
            // A language saved in PlayerPrefs by SetLanguage takes priority over the device
            // language.
            string language = PlayerPrefs.HasKey("language") ? PlayerPrefs.GetString("language") : SystemLanguageCode();
            CurrentLanguage = Array.IndexOf(Languages, language) >= 0 ? language : "EN";
            var triggerEventIds = _triggerEventDict.Keys.OrderBy(x => x).ToList();
            // The cheat event selector starts at the lowest trigger event id, or at 0 when there
            // are no events.
            CheatTriggerEventId = triggerEventIds.Count > 0 ? triggerEventIds[0] : 0;
            // SignOutTime is stamped by each CommitUnitOfWork, so this is the UTC time since the
            // last commit. On first launch CreateUserRows sets it to now, which makes the elapsed
            // time about zero.
            double elapsed = (DateTime.UtcNow - UserData.SignOutTime).TotalSeconds;
            // Less than one second, or a negative span after the clock moves back, replays
            // nothing.
            if (elapsed >= 1)
            {
                // Math.Min runs before the cast so that a very long absence cannot overflow int.
                // For example, 90000.7 seconds becomes 90000.
                AdvanceTime((int)Math.Min(elapsed, MaxCatchUpSeconds));
            }
            // This writes the rows that were just created and the caught-up state, and stamps a
            // new SignOutTime, so the next launch measures from this point.
            CommitDatabase();
        }

        private void LoadConfig()
        {
            _generalConfig = new Dictionary<string, float>();
            foreach (var config in GeneralConfigDao.GetAll())
            {
                // TryAdd ignores a repeated key, so the first row for a key wins.
                _generalConfig.TryAdd(config.Key, config.Value);
            }
            AchievementList = AchievementDao.GetAll().ToList();
            // Index also keeps the first row for a repeated key. Later rows with the same key are
            // dropped from the lookup.
            _buffDict = Index(BuffDao.GetAll(), x => x.BuffId);
            _chefChallengeRecipeList = ChefChallengeRecipeDao.GetAll().ToList();
            _cookSpotDict = Index(CookSpotDao.GetAll(), x => x.Spot);
            _customizationDict = Index(CustomizationDao.GetAll(), x => x.CustomizationId);
            _dinerLevelDict = Index(DinerLevelDao.GetAll(), x => x.Level);
            _foodQuizConfigList = FoodQuizConfigDao.GetAll().ToList();
            _ingredientDict = Index(IngredientDao.GetAll(), x => x.IngredientId);
            // Sorting by id fixes which two group rows become a recipe's first and second
            // ingredient in LinkUserRecipe.
            _ingredientGroupConfigList = IngredientGroupConfigDao.GetAll().OrderBy(x => x.IngredientGroupConfigId).ToList();
            _inventoryLevelDict = Index(InventoryLevelDao.GetAll(), x => x.Level);
            _magicPowderEffectList = MagicPowderEffectDao.GetAll().ToList();
            _npcDict = Index(NpcDao.GetAll(), x => x.NpcId);
            _playerSkillDict = Index(PlayerSkillDao.GetAll(), x => x.PlayerSkillId);
            _playerSkillLevelList = PlayerSkillLevelDao.GetAll().ToList();
            RecipeDict = Index(RecipeDao.GetAll(), x => x.RecipeId);
            _recipeRatingDict = Index(RecipeRatingDao.GetAll(), x => x.Rating);
            // Rows are grouped by RewardGroup and each group is sorted by RewardId. A group with
            // no rows is absent from the dictionary, and GetRewardList turns that into an empty
            // list.
            _rewardDict = RewardDao.GetAll().GroupBy(x => x.RewardGroup).ToDictionary(g => g.Key, g => g.OrderBy(x => x.RewardId).ToList());
            _rushGemList = RushGemConfigDao.GetAll().OrderBy(x => x.RemainTime).ToList();
            _shopBuyConfigDict = Index(ShopBuyConfigDao.GetAll(), x => x.ShopBuyConfigId);
            _shopGachaDict = Index(ShopGachaDao.GetAll(), x => x.ShopGachaId);
            _shopGachaBonusList = ShopGachaBonusDao.GetAll().ToList();
            _shopGachaConfigList = ShopGachaConfigDao.GetAll().ToList();
            _shopSlotDict = Index(ShopSlotDao.GetAll(), x => x.Slot);
            _starterPackConfigDict = Index(StarterPackConfigDao.GetAll(), x => x.StarterPackConfigId);
            StoreProductList = StoreProductDao.GetAll().ToList();
            TagDict = Index(TagDao.GetAll(), x => x.TagId);
            _tagGroupConfigList = TagGroupConfigDao.GetAll().ToList();
            _toolDict = Index(ToolDao.GetAll(), x => x.ToolId);
            _toolConfigList = ToolConfigDao.GetAll().ToList();
            _triggerEventDict = Index(TriggerEventDao.GetAll(), x => x.TriggerEventId);
            _triggerEventOptionList = TriggerEventOptionDao.GetAll().ToList();
            _triggerEventSceneList = TriggerEventSceneDao.GetAll().ToList();
            _uiText = Index(UITextDao.GetAll(), x => x.UITextName);
            // These are tuple keys, so both parts must match exactly when a text is looked up.
            _otherText = Index(OtherTextDao.GetAll(), x => (x.OtherTextType, x.ReferenceId));
            _recipeText = Index(RecipeTextDao.GetAll(), x => (x.RecipeId, x.RecipeTextType));
            // Both tutorial lookups are built from the same list in id order. The first row for
            // each name supplies both the text and the npc.
            var tutorialTexts = TutorialTextDao.GetAll().OrderBy(x => x.TutorialTextId).ToList();
            _tutorialText = Index(tutorialTexts, x => x.TutorialName);
            _tutorialNpc = Index(tutorialTexts, x => x.TutorialName, x => x.NpcId);
        }

        private void LoadUserRows()
        {
            // With no saved row, a fresh UserData with Inited false is used. CreateUserRows then
            // fills in its first-launch defaults.
            UserData = UserDataDao.GetAll().FirstOrDefault() ?? new UserData();
            UserStats = UserStatsDao.GetAll().FirstOrDefault() ?? new UserStats();
            // This can be null when no row was saved. CreateUserRows creates it, and the members
            // that follow dereference it.
            UserStarterPack = UserStarterPackDao.GetAll().FirstOrDefault();
            UserRecipeDict = Index(UserRecipeDao.GetAll(), x => x.RecipeId);
            _userCookSpotDict = Index(UserCookSpotDao.GetAll(), x => x.Spot);
            _userChefChallengeRecipeDict = Index(UserChefChallengeRecipeDao.GetAll(), x => x.Slot);
            _userIngredientDict = Index(UserIngredientDao.GetAll(), x => x.IngredientId);
            _userShopSlotDict = Index(UserShopSlotDao.GetAll(), x => x.Slot);
            UserShopGachaDict = Index(UserShopGachaDao.GetAll(), x => x.ShopGachaId);
            _userBuffDict = Index(UserBuffDao.GetAll(), x => x.BuffId);
            UserToolDict = Index(UserToolDao.GetAll(), x => x.ToolId);
            // Rows are ordered by id before indexing, so the oldest row of each tool type is the
            // one that is kept.
            _userToolSpotDict = Index(UserToolSpotDao.GetAll().OrderBy(x => x.UserToolSpotId), x => x.ToolType);
            UserPlayerSkillDict = Index(UserPlayerSkillDao.GetAll(), x => x.PlayerSkillId);
            UserCustomizationDict = Index(UserCustomizationDao.GetAll(), x => x.CustomizationId);
            _userCustomizationSpotDict = Index(UserCustomizationSpotDao.GetAll().OrderBy(x => x.UserCustomizationSpotId), x => x.CustomizationType);
            // There is one achievement counter per achievement type. Saved rows are indexed in
            // AchievementId order, and the first row for a type wins.
            _userAchievementDict = Index(UserAchievementDao.GetAll().OrderBy(x => x.AchievementId), x => x.AchievementType);
            // Rows are ordered by UserTutorialId, so the dictionary keeps the earliest row for
            // each tutorial name.
            UserTutorialDict = Index(UserTutorialDao.GetAll().OrderBy(x => x.UserTutorialId), x => x.TutorialName);
            _userStoreProductDict = Index(UserStoreProductDao.GetAll(), x => x.StoreProductId);
            _userTagDict = Index(UserTagDao.GetAll(), x => x.TagId);
            _userTriggerEventDict = Index(UserTriggerEventDao.GetAll(), x => x.TriggerEventId);
            _userFirstOpenDict = Index(UserFirstOpenDao.GetAll(), x => x.StatsType);
            _userRefundList = UserRefundDao.GetAll().OrderBy(x => x.UserRefundId).ToList();
        }

        /// Adds a user row for each config row that has none; the first launch also sets UserData's defaults.
        private void CreateUserRows()
        {
            // Inited is false only when no UserData row was loaded, or when the saved one was
            // never initialised. Only then are the starting balances and levels written.
            if (!UserData.Inited)
            {
                // The starting level is the lowest level in the config table. DefaultIfEmpty makes
                // it 1 when the table has no rows instead of throwing.
                UserData.DinerLevel = _dinerLevelDict.Keys.DefaultIfEmpty(1).Min();
                UserData.InventoryLevel = _inventoryLevelDict.Keys.DefaultIfEmpty(1).Min();
                // Starting balances are read as floats and cast, which truncates them. A missing
                // key such as InitCoin throws KeyNotFoundException.
                UserData.UserCoin = (int)GetGeneralConfig("InitCoin");
                UserData.UserGem = (int)GetGeneralConfig("InitGem");
                UserData.UserCash = (int)GetGeneralConfig("InitCash");
                UserData.UserMagicPowder = (int)GetGeneralConfig("InitMagicPowder");
                // Launch time and sign-out time are set to the same moment so that Init's catch-up
                // sees no elapsed time on first launch.
                UserData.LaunchTime = UserData.SignOutTime = DateTime.UtcNow;
                // The shop refresh countdown starts at a full ShopBuyRefreshTime.
                UserData.ShopBuyRefreshRemainTime = GetShopBuyRefreshTime();
                UserData.Inited = true;
            }
            // This level is captured after the defaults are set. It decides which new rows are
            // unlocked and which start flagged as new.
            int level = UserData.DinerLevel;
            if (UserStarterPack == null)
            {
                // A first pack row points at the lowest starter pack config id, or at 0 when there
                // are none. Its "None" state waits for AdvanceStarterPack to activate it.
                var first = _starterPackConfigDict.Keys.OrderBy(x => x).ToList();
                UserStarterPack = new UserStarterPack { StarterPackConfigId = first.Count > 0 ? first[0] : 0, ActionType = "None" };
            }
            // Fill adds rows only for keys that have none. Saved progress is left untouched, and
            // config rows added since the last launch get a fresh user row.
            Fill(UserRecipeDict, RecipeDict.Keys, id => new UserRecipe { RecipeId = id });
            Fill(_userCookSpotDict, _cookSpotDict.Keys, spot => new UserCookSpot { Spot = spot, ActionType = "None" });
            Fill(_userChefChallengeRecipeDict, _chefChallengeRecipeList.Select(x => x.Slot).Distinct(), slot => new UserChefChallengeRecipe { Slot = slot });
            // A new ingredient row starts at its config's InitQuantity.
            Fill(_userIngredientDict, _ingredientDict.Keys, id => new UserIngredient { IngredientId = id, Quantity = _ingredientDict[id].InitQuantity });
            // A slot whose unlock level has been reached starts unlocked and rolls an offer at
            // once. The others wait for UnlockShopSlots.
            Fill(_userShopSlotDict, _shopSlotDict.Keys, slot => NewUserShopSlot(slot, _shopSlotDict[slot].UnlockDinerLevel <= level));
            Fill(_userBuffDict, _buffDict.Keys, id => new UserBuff { BuffId = id });
            // A new tool starts at level 1. It is unlocked unless it costs a currency, and it is
            // flagged new only while its unlock level is above the current diner level.
            Fill(UserToolDict, _toolDict.Keys, id => new UserTool
            {
                ToolId = id,
                Level = 1,
                IsUnlocked = !IsCurrency(_toolDict[id].UnlockType),
                IsNew = _toolDict[id].UnlockDinerLevel > level
            });
            // Tool types are ordered by earliest unlock level, then by Order, and Distinct keeps
            // the first place each type appears. This is the order in which missing spots are
            // created.
            var toolTypes = _toolDict.Values.OrderBy(x => x.UnlockDinerLevel).ThenBy(x => x.Order).Select(x => x.ToolType).Distinct();
            // A new spot takes the type's unlocked tool with the lowest rarity and then the lowest
            // Order. FirstOrDefault gives ToolId 0 when no tool of that type is unlocked yet.
            Fill(_userToolSpotDict, toolTypes, type => new UserToolSpot
            {
                ToolType = type,
                ToolId = UserToolDict.Values.Where(x => x.IsUnlocked).Select(x => Get(_toolDict, x.ToolId)).Where(x => x != null && x.ToolType == type)
                    .OrderBy(x => x.Rarity).ThenBy(x => x.Order).Select(x => x.ToolId).FirstOrDefault()
            });
            Fill(UserPlayerSkillDict, _playerSkillDict.Keys, id => new UserPlayerSkill { PlayerSkillId = id, IsNew = _playerSkillDict[id].UnlockDinerLevel > level });
            // A new customization starts unlocked only when its config marks it as Default.
            Fill(UserCustomizationDict, _customizationDict.Keys, id => new UserCustomization
            {
                CustomizationId = id,
                IsUnlocked = _customizationDict[id].Default,
                IsNew = _customizationDict[id].UnlockDinerLevel > level
            });
            var customizationTypes = _customizationDict.Values.OrderBy(x => x.Order).Select(x => x.CustomizationType).Distinct();
            // A new customization spot starts on the type's Default item with the lowest Order, or
            // on id 0 when the type has no default.
            Fill(_userCustomizationSpotDict, customizationTypes, type => new UserCustomizationSpot
            {
                CustomizationType = type,
                CustomizationId = _customizationDict.Values.Where(x => x.CustomizationType == type && x.Default)
                    .OrderBy(x => x.Order).Select(x => x.CustomizationId).FirstOrDefault()
            });
            // One counter is created per distinct achievement type, taken in the order of the
            // achievement rows' Order.
            Fill(_userAchievementDict, AchievementList.OrderBy(x => x.Order).Select(x => x.AchievementType).Distinct(), type => new UserAchievement { AchievementType = type });
            // A new gacha starts full, at the current diner level's NormalGachaEnergy.
            Fill(UserShopGachaDict, _shopGachaDict.Keys, id => new UserShopGacha { ShopGachaId = id, Energy = NormalGachaEnergy() });
            Fill(_userTagDict, TagDict.Keys, id => new UserTag { TagId = id });
            Fill(_userTriggerEventDict, _triggerEventDict.Keys, id => new UserTriggerEvent { TriggerEventId = id });
            // A tutorial row exists for every name in the tutorial texts, starting in the "None"
            // state so that CheckStartTutorial can start it.
            Fill(UserTutorialDict, _tutorialText.Keys, name => new UserTutorial { TutorialName = name, ActionType = "None" });

            // The public lists are built only after every Fill, so they contain the created rows
            // as well. Cook spots, challenge slots and shop slots are sorted by their slot number.
            UserCookSpotList = _userCookSpotDict.Values.OrderBy(x => x.Spot).ToList();
            UserChefChallengeRecipeList = _userChefChallengeRecipeDict.Values.OrderBy(x => x.Slot).ToList();
            UserIngredientList = _userIngredientDict.Values.ToList();
            UserShopSlotList = _userShopSlotDict.Values.OrderBy(x => x.Slot).ToList();
            UserBuffList = _userBuffDict.Values.ToList();
            UserToolSpotList = _userToolSpotDict.Values.ToList();
            UserAchievementList = _userAchievementDict.Values.ToList();
        }

        /// Fills the navigation members of every user row from the config caches.
        private void LinkUserRows()
        {
            foreach (var userRecipe in UserRecipeDict.Values)
            {
                LinkUserRecipe(userRecipe);
            }
            foreach (var userCookSpot in UserCookSpotList)
            {
                // The spot's navigation members are rebuilt from the saved ids. The rush price is
                // recomputed from the saved RemainTime, not loaded.
                userCookSpot.CookSpot = Get(_cookSpotDict, userCookSpot.Spot);
                userCookSpot.Tool = GetTool(userCookSpot.ToolId);
                userCookSpot.RushGem = GetRushGem(userCookSpot.RemainTime);
            }
            foreach (var userChefChallengeRecipe in UserChefChallengeRecipeList)
            {
                userChefChallengeRecipe.Recipe = Get(RecipeDict, userChefChallengeRecipe.RecipeId);
            }
            foreach (var userIngredient in UserIngredientList)
            {
                userIngredient.Ingredient = Get(_ingredientDict, userIngredient.IngredientId);
            }
            foreach (var userShopSlot in UserShopSlotList)
            {
                userShopSlot.ShopSlot = Get(_shopSlotDict, userShopSlot.Slot);
                // The price is rebuilt with the saved PriceModifier, so an offer keeps the price
                // it was rolled at across launches.
                PriceShopSlot(userShopSlot);
            }
            foreach (var userShopGacha in UserShopGachaDict.Values)
            {
                userShopGacha.ShopGacha = Get(_shopGachaDict, userShopGacha.ShopGachaId);
            }
            foreach (var userBuff in UserBuffList)
            {
                userBuff.Buff = Get(_buffDict, userBuff.BuffId);
            }
            foreach (var userTool in UserToolDict.Values)
            {
                userTool.Tool = Get(_toolDict, userTool.ToolId);
            }
            foreach (var userPlayerSkill in UserPlayerSkillDict.Values)
            {
                LinkUserPlayerSkill(userPlayerSkill);
            }
            foreach (var userCustomization in UserCustomizationDict.Values)
            {
                userCustomization.Customization = Get(_customizationDict, userCustomization.CustomizationId);
            }
            foreach (var userCustomizationSpot in _userCustomizationSpotDict.Values)
            {
                userCustomizationSpot.Customization = Get(_customizationDict, userCustomizationSpot.CustomizationId);
            }
            foreach (var userAchievement in UserAchievementList)
            {
                LinkUserAchievement(userAchievement);
            }
            // This runs after every achievement is linked, because CanCollectUserAchievementReward
            // reads each row's Achievement.
            RefreshHasAchievementReward();
            // The pack's product comes from its config id. It is null when the config or the
            // product no longer exists.
            UserStarterPack.StoreProduct = GetStarterPackProduct(UserStarterPack.StarterPackConfigId);
            UserData.CurrentNpc = GetNpc(UserData.CurrentNpcId);
            // The HUD refund flag is derived from the loaded refunds, not from a saved value.
            UserData.HasUserRefund = _userRefundList.Count > 0;
            // RefreshLevels runs last because it walks the linked shop slots and challenge slots.
            RefreshLevels();
        }

        private void LinkUserRecipe(UserRecipe userRecipe)
        {
            var recipe = Get(RecipeDict, userRecipe.RecipeId);
            userRecipe.Recipe = recipe;
            // The current and next ratings are linked even when the recipe itself is gone. The
            // next rating is null once the top rating is reached.
            userRecipe.CurrentRecipeRating = GetRecipeRating(userRecipe.Rating);
            userRecipe.NextRecipeRating = GetRecipeRating(userRecipe.Rating + 1);
            // A recipe with no config row gets no tags and no ingredients. GetCookRecipeList then
            // leaves it out, since it needs both ingredients.
            if (recipe == null)
            {
                return;
            }
            // A recipe's tags are the tags of every tag group row for its TagGroup. Tag ids that
            // have no tag row are dropped.
            userRecipe.TagList = _tagGroupConfigList.Where(x => x.TagGroup == recipe.TagGroup).Select(x => GetTag(x.TagId)).Where(x => x != null).ToList();
            var ingredients = _ingredientGroupConfigList.Where(x => x.IngredientGroup == recipe.IngredientGroup).ToList();
            // ElementAtOrDefault gives null when the ingredient group has fewer than two rows.
            // Such a recipe is never cooked.
            userRecipe.Ingredient1 = ingredients.ElementAtOrDefault(0);
            userRecipe.Ingredient2 = ingredients.ElementAtOrDefault(1);
        }

        private void LinkUserPlayerSkill(UserPlayerSkill userPlayerSkill)
        {
            userPlayerSkill.PlayerSkill = Get(_playerSkillDict, userPlayerSkill.PlayerSkillId);
            LinkPlayerSkillLevels(userPlayerSkill, userPlayerSkill.Level);
        }

        /// Sets the rows of the given level and the one after, before the level itself changes.
        private void LinkPlayerSkillLevels(UserPlayerSkill userPlayerSkill, int level)
        {
            // The rows for the given level and the one after it are looked up. Either is null when
            // the config has no such level; a null next row means the skill is at its maximum.
            userPlayerSkill.CurrentPlayerSkillLevel = _playerSkillLevelList.FirstOrDefault(x => x.PlayerSkillId == userPlayerSkill.PlayerSkillId && x.Level == level);
            userPlayerSkill.NextPlayerSkillLevel = _playerSkillLevelList.FirstOrDefault(x => x.PlayerSkillId == userPlayerSkill.PlayerSkillId && x.Level == level + 1);
        }

        /// The achievement row shown is the next level's, or the top one once every level is collected.
        private void LinkUserAchievement(UserAchievement userAchievement)
        {
            // These are the levels of this achievement type in ascending order, used to find the
            // next one.
            var steps = AchievementList.Where(x => x.AchievementType == userAchievement.AchievementType).OrderBy(x => x.Level).ToList();
            // For example, with levels 1, 2 and 3: a counter at level 1 shows level 2, and a
            // counter at level 3 has no level 4 and so shows level 3, which
            // CanCollectUserAchievementReward then refuses.
            userAchievement.Achievement = steps.FirstOrDefault(x => x.Level == userAchievement.Level + 1) ?? steps.LastOrDefault();
        }

        /// Keeps the rows that depend on the diner or inventory level current.
        private void RefreshLevels()
        {
            // This is null at the top diner level. The challenge slots are then cleared below and
            // CanCompleteChefChallenge is false.
            UserData.NextDinerLevel = Get(_dinerLevelDict, UserData.DinerLevel + 1);
            UserData.CurrentInventoryLevel = Get(_inventoryLevelDict, UserData.InventoryLevel);
            UserData.NextInventoryLevel = Get(_inventoryLevelDict, UserData.InventoryLevel + 1);
            foreach (var userShopGacha in UserShopGachaDict.Values)
            {
                // Each gacha's maximum follows the current diner level. Its current Energy is left
                // as it is.
                userShopGacha.MaxEnergy = NormalGachaEnergy();
            }
            // A level-up opens any shop slots whose unlock level has now been reached.
            UnlockShopSlots();
            var next = UserData.NextDinerLevel;
            foreach (var userChefChallengeRecipe in UserChefChallengeRecipeList)
            {
                // Each slot takes the challenge row for the next level and its own slot number. It
                // takes null when there is no next level or no such row, and a null row makes the
                // slot inactive.
                userChefChallengeRecipe.ChefChallengeRecipe = next == null ? null :
                    _chefChallengeRecipeList.FirstOrDefault(x => x.DinerLevel == next.Level && x.Slot == userChefChallengeRecipe.Slot);
            }
            // Dishes are assigned after the new challenge rows are in place, so that
            // SetUpChefChallenge sees them.
            SetUpChefChallenge();
        }

        private void OnUserDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these two properties change the rows that depend on levels. Any other change
            // that UserData reports is ignored here.
            if (e.PropertyName == "DinerLevel" || e.PropertyName == "InventoryLevel")
            {
                RefreshLevels();
            }
        }

        private int NormalGachaEnergy()
        {
            var dinerLevel = Get(_dinerLevelDict, UserData.DinerLevel);
            // This gives 0 when the current diner level has no config row.
            return dinerLevel == null ? 0 : dinerLevel.NormalGachaEnergy;
        }

        private static string SystemLanguageCode()
        {
            // This is used only when no language is saved. Any system language not listed here
            // gives "EN".
            switch (Application.systemLanguage)
            {
                case SystemLanguage.ChineseTraditional: return "zhTW";
                case SystemLanguage.ChineseSimplified: return "zhCN";
                case SystemLanguage.French: return "FR";
                case SystemLanguage.Japanese: return "JP";
                case SystemLanguage.Korean: return "KR";
                default: return "EN";
            }
        }

        private static Dictionary<TKey, T> Index<TKey, T>(IEnumerable<T> rows, Func<T, TKey> key)
        {
            // This is the overload that stores each row itself as its value.
            return Index(rows, key, x => x);
        }

        /// First row wins when keys repeat.
        private static Dictionary<TKey, TValue> Index<TKey, T, TValue>(IEnumerable<T> rows, Func<T, TKey> key, Func<T, TValue> value)
        {
            var dict = new Dictionary<TKey, TValue>();
            foreach (var row in rows)
            {
                // When keys repeat, the first row wins. For example, rows with keys 3, 3 and 5
                // give two entries, and the first 3 is kept. The key function runs twice per row,
                // so it must give the same result each time.
                if (!dict.ContainsKey(key(row)))
                {
                    dict.Add(key(row), value(row));
                }
            }
            return dict;
        }

        private static void Fill<TKey, T>(Dictionary<TKey, T> dict, IEnumerable<TKey> keys, Func<TKey, T> create)
        {
            // The keys are copied first, so a lazy query may read other dictionaries while this
            // one grows.
            foreach (var key in keys.ToList())
            {
                if (!dict.ContainsKey(key))
                {
                    dict.Add(key, create(key));
                }
            }
        }

        private static T Get<TKey, T>(Dictionary<TKey, T> dict, TKey key) where T : class
        {
            T value;
            // A missing key gives null instead of an exception. The class constraint makes null a
            // possible value for T.
            return dict.TryGetValue(key, out value) ? value : null;
        }

        #endregion

        #region Currencies & rewards

        private static bool IsCurrency(string type)
        {
            // These are the only spendable currencies. Any other unlock or price type is treated
            // as not payable in a currency.
            return type == "Coin" || type == "Gem" || type == "Cash" || type == "MagicPowder";
        }

        private int GetCurrency(string currencyType)
        {
            switch (currencyType)
            {
                case "Coin": return UserData.UserCoin;
                case "Gem": return UserData.UserGem;
                case "Cash": return UserData.UserCash;
                case "MagicPowder": return UserData.UserMagicPowder;
                // Any other type throws ArgumentException. The caller must pass one of the four
                // currency names.
                default: throw new ArgumentException("Unknown currency " + currencyType);
            }
        }

        private void AddCurrency(string currencyType, int amount)
        {
            // A negative amount spends, and the balance has no floor here. Callers check
            // CanSpendCurrency first.
            switch (currencyType)
            {
                case "Coin": UserData.UserCoin += amount; break;
                case "Gem": UserData.UserGem += amount; break;
                case "Cash": UserData.UserCash += amount; break;
                case "MagicPowder": UserData.UserMagicPowder += amount; break;
                default: throw new ArgumentException("Unknown currency " + currencyType);
            }
            // UserData is saved on every change, so balances reach the database without waiting
            // for a commit.
            UserDataDao.Save(UserData);
        }

        public bool CanSpendCurrency(string currencyType, int amount)
        {
            // An equal balance is enough. For example, 30 gems can pay a price of 30.
            return GetCurrency(currencyType) >= amount;
        }

        public void SpendCurrency(string currencyType, int amount)
        {
            // Spending is adding the negated amount. For example, spending 30 from 100 gems leaves
            // 70.
            AddCurrency(currencyType, -amount);
        }

        public void SpendGem(int amount)
        {
            SpendCurrency("Gem", amount);
        }

        public void EarnCoin(int amount)
        {
            AddCurrency("Coin", amount);
        }

        public void EarnGem(int amount)
        {
            AddCurrency("Gem", amount);
        }

        public void EarnCash(int amount)
        {
            AddCurrency("Cash", amount);
        }

        public void EarnMagicPowder(int amount)
        {
            AddCurrency("MagicPowder", amount);
        }

        public void EarnCurrency(string currencyType, int amount)
        {
            AddCurrency(currencyType, amount);
        }

        public List<Reward> GetRewardList(int rewardGroup)
        {
            List<Reward> rewards;
            // A copy is returned, so callers cannot change the cached group. An unknown group
            // gives an empty list.
            return _rewardDict.TryGetValue(rewardGroup, out rewards) ? rewards.ToList() : new List<Reward>();
        }

        /// Grants every reward of the group; a tool or customization already owned becomes a refund when refundOwned.
        public void EarnRewardGroup(int rewardGroup, bool refundOwned = true)
        {
            // Rewards are applied one by one, and each one is saved as it is applied. If one of
            // them throws, the rewards before it have already been granted.
            foreach (var reward in GetRewardList(rewardGroup))
            {
                switch (reward.RewardType)
                {
                    case "Coin":
                    case "Gem":
                    case "Cash":
                    case "MagicPowder":
                        EarnCurrency(reward.RewardType, reward.RewardAmount);
                        break;
                    case "Ingredient":
                        EarnIngredient(reward.RewardReferenceId, reward.RewardAmount);
                        break;
                    case "Tool":
                        // The indexer throws KeyNotFoundException when the tool id has no user
                        // row.
                        var userTool = UserToolDict[reward.RewardReferenceId];
                        if (!userTool.IsUnlocked)
                        {
                            // A reward unlock is free, so no price is spent.
                            UnlockUserTool(userTool, true);
                        }
                        else if (refundOwned)
                        {
                            // An owned tool is queued as a refund. ApplyUserRefund later pays back
                            // its unlock price.
                            AddUserRefund("Tool", reward.RewardReferenceId);
                        }
                        break;
                    case "Customization":
                        var userCustomization = UserCustomizationDict[reward.RewardReferenceId];
                        if (!userCustomization.IsUnlocked)
                        {
                            UnlockUserCustomization(userCustomization, true);
                        }
                        else if (refundOwned)
                        {
                            AddUserRefund("Customization", reward.RewardReferenceId);
                        }
                        break;
                    case "Buff":
                        // The buff row must exist, because the indexer throws for an unknown buff
                        // id.
                        ExtendBuff(_userBuffDict[reward.RewardReferenceId], reward.RewardAmount, reward.RewardDuration);
                        break;
                    default:
                        // An unknown reward type stops the loop here.
                        throw new ArgumentException("Unknown reward type " + reward.RewardType);
                }
            }
        }

        /// A booster reward or a timed event effect: the buff takes the amount and the seconds are added to its time left.
        private void ExtendBuff(UserBuff userBuff, float amount, int seconds)
        {
            // The amount replaces the old one, but the seconds are added. For example, 300 seconds
            // left plus 600 gives 900.
            userBuff.BuffAmount = amount;
            userBuff.RemainTime += seconds;
            UserBuffDao.Save(userBuff);
        }

        #endregion

        #region User data

        public UserData UserData { get; private set; }

        public UserStats UserStats { get; private set; }

        public void UpdatePlayer(string name, string gender)
        {
            UserData.Name = name;
            UserData.Gender = gender;
            // The name and gender are saved at once, not only at the next commit.
            UserDataDao.Save(UserData);
        }

        public float GetGeneralConfig(string key)
        {
            // This is a direct index, so a key with no general config row throws
            // KeyNotFoundException.
            return _generalConfig[key];
        }

        #endregion

        #region Recipes & cook spots

        public Dictionary<int, UserRecipe> UserRecipeDict { get; private set; }

        public Dictionary<int, Recipe> RecipeDict { get; private set; }

        public Dictionary<int, Tag> TagDict { get; private set; }

        public List<UserCookSpot> UserCookSpotList { get; private set; }

        public UserRecipe GetUserRecipe(int recipeId)
        {
            // This throws for a recipe id that has no user row.
            return UserRecipeDict[recipeId];
        }

        /// Null past the top rating.
        public RecipeRating GetRecipeRating(int rating)
        {
            // This is null for a rating that has no row. That includes any rating above the top
            // one and rating 0 when the table has no row for it.
            return Get(_recipeRatingDict, rating);
        }

        public Tag GetTag(int tagId)
        {
            return Get(TagDict, tagId);
        }

        /// The recipe's serve coin times its current rating's multiplier, times ShinyServeCoinMultiplier for a shiny dish.
        public int GetRecipeServeCoin(int recipeId, bool isShiny = false)
        {
            // Math.Max prices a locked recipe, which is at rating 0, as rating 1.
            var rating = GetRecipeRating(Math.Max(1, UserRecipeDict[recipeId].Rating));
            float coin = RecipeDict[recipeId].ServeCoin * (rating == null ? 1f : rating.ServeCoinMultiplier);
            // For example, ServeCoin 10 at multiplier 1.5 gives 15, and a shiny multiplier of 2
            // makes it 30. Math.Round rounds halves to even, so 12.5 becomes 12.
            return (int)Math.Round(isShiny ? coin * GetGeneralConfig("ShinyServeCoinMultiplier") : coin);
        }

        public void ServeUserRecipe(UserRecipe userRecipe, bool isShiny)
        {
            // The shiny multiplier is applied inside GetRecipeServeCoin, and the coin is saved by
            // EarnCoin.
            EarnCoin(GetRecipeServeCoin(userRecipe.RecipeId, isShiny));
        }

        public void ReadUserRecipe(UserRecipe userRecipe)
        {
            userRecipe.IsNew = false;
            UserRecipeDao.Save(userRecipe);
        }

        public void ShowHintUserRecipe(UserRecipe userRecipe)
        {
            userRecipe.ShowHint = true;
            UserRecipeDao.Save(userRecipe);
        }

        /// Uses up the two ingredients (and one magic powder) and puts the tool of the tool spot to work on the cook spot.
        public void StartUserCookSpot(UserCookSpot userCookSpot, UserToolSpot userToolSpot, Ingredient ingredient1, Ingredient ingredient2, bool withMagicPowder)
        {
            // Quantities are not checked here. Cooking with the same ingredient twice takes two of
            // it.
            EarnIngredient(ingredient1.IngredientId, -1);
            EarnIngredient(ingredient2.IngredientId, -1);
            // While the AutoMagicPowder effect lasts, every cook gets magic powder for free.
            bool autoMagicPowder = ActiveBuff("AutoMagicPowder") != null;
            // While the effect is active, magic powder is neither spent nor counted in the stats.
            if (withMagicPowder && !autoMagicPowder)
            {
                SpendCurrency("MagicPowder", 1);
                UserStats.UseMagicPowderCount++;
                UserStatsDao.Save(UserStats);
            }
            // The spot still records powder under the effect, so CollectUserCookSpot rolls a
            // powder effect.
            withMagicPowder |= autoMagicPowder;
            // The spot takes whatever tool is on the tool spot now. A later tool change does not
            // touch this cook.
            userCookSpot.ToolId = userToolSpot.ToolId;
            userCookSpot.Ingredient1Id = ingredient1.IngredientId;
            userCookSpot.Ingredient2Id = ingredient2.IngredientId;
            userCookSpot.ActionType = "Cook";
            userCookSpot.WithMagicPowder = withMagicPowder;
            // The cook time already includes the active cook period effects, fixed at start.
            // Effects that begin later do not change a running cook.
            int gachaTime = GetUserToolGachaTime(UserToolDict[userToolSpot.ToolId]);
            userCookSpot.RushGem = GetRushGem(gachaTime);
            // The rush price is computed from the full time. AdvanceCookSpots lowers both values
            // each second.
            userCookSpot.RemainTime = gachaTime;
            userCookSpot.Tool = GetTool(userToolSpot.ToolId);
            UserCookSpotDao.Save(userCookSpot);
            // Starting a cook finishes the tutorial step that points at it.
            CheckFinishTutorial("BubbleCookArrow");
        }

        /// Finishes the cook at once; the view has already spent the gems.
        public void RushUserCookSpot(UserCookSpot userCookSpot)
        {
            // Rushing skips the countdown by going straight to "Finish". Collecting then works as
            // it does for a cook that ran out.
            userCookSpot.ActionType = "Finish";
            userCookSpot.RushGem = 0;
            userCookSpot.RemainTime = 0;
            UserCookSpotDao.Save(userCookSpot);
            CheckFinishTutorial("BubbleRushArrow");
        }

        /// Rolls the dishes for the spot's tool and ingredients, applies them to the recipes and the chef challenge, and empties the spot.
        public List<GachaRecipeData> CollectUserCookSpot(UserCookSpot userCookSpot)
        {
            var tool = userCookSpot.Tool;
            var ingredient1 = GetIngredient(userCookSpot.Ingredient1Id);
            var ingredient2 = GetIngredient(userCookSpot.Ingredient2Id);
            // These are the reachable recipes that suit the tool type and the two ingredient
            // types.
            var recipeList = GetCookRecipeList(tool.ToolType, ingredient1.IngredientType, ingredient2.IngredientType);
            // The better ingredient's rarity chooses the tool config.
            int rarity = Math.Max(ingredient1.Rarity, ingredient2.Rarity);
            // The row chosen has the highest IngredientRarity that is not above the rarity. For
            // example, with rows at rarities 1 and 3, rarity 2 uses the row at 1.
            var toolConfig = _toolConfigList.Where(x => x.ToolType == tool.ToolType && x.IngredientRarity <= rarity)
                .OrderByDescending(x => x.IngredientRarity).FirstOrDefault();
            // Without a matching row, the cook gives one dish.
            int dishCount = toolConfig == null ? 1 : toolConfig.DishCount;
            // A powder effect is drawn only for a cook with powder. Its odds are the effect rows'
            // weights.
            var effect = userCookSpot.WithMagicPowder ? PickByWeight(_magicPowderEffectList, x => x.Weight) : null;
            string effectType = effect == null ? null : effect.EffectType;
            int refundIngredientId = 0;
            if (effectType == "RefundIngredient")
            {
                // Range(0, 2) returns 0 or 1, so each ingredient has an even chance of coming
                // back.
                refundIngredientId = SecureRandom.Range(0, 2) == 0 ? ingredient1.IngredientId : ingredient2.IngredientId;
                EarnIngredient(refundIngredientId, 1);
            }
            // For example, gains of 10 and 15 give 25. Under an FVBuff with Amount 0.2 they give
            // 30.
            float fvGain = (ingredient1.GachaFVGain + ingredient2.GachaFVGain) * (effectType == "FVBuff" ? 1f + effect.Amount : 1f);
            var list = new List<GachaRecipeData>();
            for (int i = 0; i < dishCount; i++)
            {
                // The recipe list must not be empty. With nothing reachable, Range(0, 0) returns 0
                // and this index throws.
                var userRecipe = recipeList[SecureRandom.Range(0, recipeList.Count)];
                // RollShiny runs first, so the shiny counter moves for every dish. The ShinyDish
                // effect makes only the first dish shiny in addition.
                bool isShiny = RollShiny() || (i == 0 && effectType == "ShinyDish");
                // The FV gain is rounded once per dish.
                var data = CookUserRecipe(userRecipe, (int)Math.Round(fvGain), isShiny);
                // Only the first dish carries the effect, unless it is FVBuff, which raised every
                // dish's gain.
                bool showEffect = i == 0 || effectType == "FVBuff";
                data.MagicPowderEffect = showEffect ? effect : null;
                data.RefundIngredientId = showEffect ? refundIngredientId : 0;
                // Each dish completes at most one challenge slot.
                data.UserChefChallengeRecipe = MatchChefChallenge(data, userCookSpot.WithMagicPowder);
                // The progress count includes a completion made by this dish.
                data.ChefChallengeRecipeProgress = UserChefChallengeRecipeList.Count(x => x.ChefChallengeRecipe != null && x.Completed);
                list.Add(data);
            }
            CheckFinishTutorial("BubbleCollectArrow");
            UserStats.CookCount++;
            UserStatsDao.Save(UserStats);
            // UserData is saved because RollShiny moved NextShinyRemainCount.
            UserDataDao.Save(UserData);
            // The spot goes back to empty and idle, ready for StartUserCookSpot.
            userCookSpot.ToolId = 0;
            userCookSpot.Ingredient1Id = userCookSpot.Ingredient2Id = 0;
            userCookSpot.ActionType = "None";
            userCookSpot.WithMagicPowder = false;
            userCookSpot.RushGem = 0;
            userCookSpot.RemainTime = 0;
            userCookSpot.Tool = null;
            UserCookSpotDao.Save(userCookSpot);
            return list;
        }

        /// Reachable recipes of the tool type made of both ingredient types (either order); else of either type; else any of the tool type.
        private List<UserRecipe> GetCookRecipeList(string toolType, string type1, string type2)
        {
            // Reachable means the recipe's tool type matches, its unlock level has been reached
            // and both of its ingredients are linked. Sorting by id gives the random pick a fixed
            // order.
            var reachable = UserRecipeDict.Values.Where(x => x.Recipe != null && x.Recipe.ToolType == toolType
                && x.Recipe.UnlockDinerLevel <= UserData.DinerLevel && x.Ingredient1 != null && x.Ingredient2 != null).OrderBy(x => x.RecipeId).ToList();
            var both = reachable.Where(x => (x.Ingredient1.IngredientType == type1 && x.Ingredient2.IngredientType == type2)
                || (x.Ingredient1.IngredientType == type2 && x.Ingredient2.IngredientType == type1)).ToList();
            var either = reachable.Where(x => x.Ingredient1.IngredientType == type1 || x.Ingredient1.IngredientType == type2
                || x.Ingredient2.IngredientType == type1 || x.Ingredient2.IngredientType == type2).ToList();
            // For example, a pan with meat and vegetable prefers meat+vegetable recipes in either
            // order, then any pan recipe using meat or vegetable, then any reachable pan recipe.
            return both.Count > 0 ? both : either.Count > 0 ? either : reachable;
        }

        /// Unlocks a new recipe at rating 1, then adds the FV (up to the top rating's) or, at the top rating, a gem step.
        private GachaRecipeData CookUserRecipe(UserRecipe userRecipe, int fvGain, bool isShiny)
        {
            // A dish counts as new when its recipe was not unlocked before this cook.
            var data = new GachaRecipeData { UserRecipe = userRecipe, IsShiny = isShiny, IsNew = !userRecipe.IsUnlocked };
            if (data.IsNew)
            {
                userRecipe.IsUnlocked = true;
                userRecipe.IsNew = true;
                userRecipe.ShowHint = true;
                // A new recipe starts at rating 1 or more. Its FV is raised to that rating's
                // requirement so that its progress bar does not start below zero.
                userRecipe.Rating = Math.Max(1, userRecipe.Rating);
                userRecipe.FV = Math.Max(userRecipe.FV, RequireFV(userRecipe.Rating));
            }
            // This is the top rating in the config. Max throws if the rating table has no rows.
            int top = _recipeRatingDict.Keys.Max();
            data.FromRating = userRecipe.Rating;
            data.FromFV = userRecipe.FV;
            int numerator, denominator;
            // The "from" values record the bar before the gain, so the result can animate from
            // there.
            GetFVProgress(userRecipe, top, out numerator, out denominator);
            data.FromNumerator = numerator;
            data.FromDenominator = denominator;
            if (userRecipe.Rating >= top)
            {
                // At the top rating a cook adds a gem step instead of FV. For example, with
                // RequireGemStep 5, the fifth step resets to 0 and pays RecipeGemStepGem.
                data.EarnGemStep = true;
                userRecipe.GemStep++;
                if (userRecipe.GemStep >= userRecipe.Recipe.RequireGemStep)
                {
                    userRecipe.GemStep = 0;
                    EarnGem((int)GetGeneralConfig("RecipeGemStepGem"));
                }
            }
            else
            {
                // FV is capped at the top rating's requirement.
                userRecipe.FV = Math.Min(userRecipe.FV + fvGain, RequireFV(top));
                // One cook can raise several ratings. For example, with requirements 0, 100 and
                // 250 for ratings 1 to 3, rating 1 at FV 90 plus 200 is capped at 250 and rises to
                // rating 3.
                while (userRecipe.Rating < top && userRecipe.FV >= RequireFV(userRecipe.Rating + 1))
                {
                    userRecipe.Rating++;
                }
            }
            data.ToRating = userRecipe.Rating;
            data.ToFV = userRecipe.FV;
            GetFVProgress(userRecipe, top, out numerator, out denominator);
            data.ToNumerator = numerator;
            data.ToDenominator = denominator;
            userRecipe.GachaCount++;
            if (isShiny)
            {
                userRecipe.ShinyDiscovered = true;
                // The shiny count is saved by the caller with UserStats.
                UserStats.ShinyCookCount++;
            }
            // The rating links are refreshed so that the next serve and the next bar use the new
            // rating.
            userRecipe.CurrentRecipeRating = GetRecipeRating(userRecipe.Rating);
            userRecipe.NextRecipeRating = GetRecipeRating(userRecipe.Rating + 1);
            UserRecipeDao.Save(userRecipe);
            return data;
        }

        private int RequireFV(int rating)
        {
            var recipeRating = GetRecipeRating(rating);
            // A rating without a row needs 0 FV.
            return recipeRating == null ? 0 : recipeRating.RequireFV;
        }

        /// FV within the current rating over the FV to the next; a full bar at the top rating.
        private void GetFVProgress(UserRecipe userRecipe, int top, out int numerator, out int denominator)
        {
            // At the top rating the bar measures the last step below it.
            int rating = Math.Min(userRecipe.Rating, top - 1);
            // For example, with requirements 100 and 250 for ratings 2 and 3 and a top of 3:
            // rating 2 at FV 180 gives 80 over 150, and rating 3 gives 150 over 150.
            denominator = RequireFV(rating + 1) - RequireFV(rating);
            numerator = userRecipe.Rating >= top ? denominator : userRecipe.FV - RequireFV(rating);
        }

        /// Every ShinyDishCount-th dish is shiny (every dish while the cheat is on).
        private bool RollShiny()
        {
            // The counter is reset to ShinyDishCount whenever it has run down to zero or below.
            if (UserData.NextShinyRemainCount <= 0)
            {
                UserData.NextShinyRemainCount = (int)GetGeneralConfig("ShinyDishCount");
            }
            UserData.NextShinyRemainCount--;
            // For example, with ShinyDishCount 10, the first call resets the counter to 10 and
            // lowers it to 9, and the call that lowers it to 0 is shiny. The cheat makes every
            // dish shiny, but the counter still moves.
            return CheatForceShiny || UserData.NextShinyRemainCount == 0;
        }

        /// Completes the first open challenge slot of the next diner level that the dish meets, or returns null.
        /// Cooks count toward no challenge until the tutorial reaches the challenge (PreChallengeDialog).
        private UserChefChallengeRecipe MatchChefChallenge(GachaRecipeData data, bool withMagicPowder)
        {
            // Cooks count only once PreChallengeDialog has started or finished.
            if (!IsTutorialStarted("PreChallengeDialog") && !IsTutorialFinished("PreChallengeDialog"))
            {
                return null;
            }
            var recipe = data.UserRecipe.Recipe;
            // Open slots are checked in slot order, and the first slot the dish meets is
            // completed.
            foreach (var userChallenge in UserChefChallengeRecipeList.Where(x => x.ChefChallengeRecipe != null && !x.Completed))
            {
                var challenge = userChallenge.ChefChallengeRecipe;
                // ReferenceId 0 accepts any tag, and an empty ToolType accepts any tool.
                bool tagAndTool = (challenge.ReferenceId == 0 || data.UserRecipe.TagList.Any(x => x.TagId == challenge.ReferenceId))
                    && (string.IsNullOrEmpty(challenge.ToolType) || challenge.ToolType == recipe.ToolType);
                // The rating checked is the one after this cook. A challenge Rating of 0 still
                // needs rating 1.
                bool rating = data.ToRating >= Math.Max(1, challenge.Rating);
                bool met;
                switch (challenge.ChefChallengeType)
                {
                    case "NewDish": met = data.IsNew && tagAndTool; break;
                    case "Dish": met = tagAndTool && rating; break;
                    case "ShinyDish": met = data.IsShiny; break;
                    case "MagicPowderDish": met = withMagicPowder && rating; break;
                    case "SpecificDish":
                    // These types need the dish that SetUpChefChallenge placed on the slot.
                    case "RandomOwnedDish": met = userChallenge.RecipeId == recipe.RecipeId && rating; break;
                    default: met = false; break;
                }
                if (met)
                {
                    // The dish that met the slot is recorded for the challenge panel.
                    userChallenge.RecipeId = recipe.RecipeId;
                    userChallenge.Recipe = recipe;
                    userChallenge.Shiny = data.IsShiny;
                    userChallenge.Completed = true;
                    UserChefChallengeRecipeDao.Save(userChallenge);
                    return userChallenge;
                }
            }
            return null;
        }

        /// Gems to finish a cook: the remaining seconds over the seconds per gem of the first rush_gem row that covers them.
        private int GetRushGem(int remainTime)
        {
            // A finished or empty cook costs no gems.
            if (remainTime <= 0)
            {
                return 0;
            }
            // The first row whose RemainTime covers the time is used, and the last row is used
            // when none covers it. The list must have a row whenever a time is above 0.
            var row = _rushGemList.FirstOrDefault(x => x.RemainTime >= remainTime) ?? _rushGemList.Last();
            // This is ceiling division. For example, 45 seconds at 10 seconds per gem gives 5
            // gems.
            return (remainTime + row.SecondPerGem - 1) / row.SecondPerGem;
        }

        private void AdvanceCookSpots(int seconds)
        {
            // Only spots that are cooking with a tool and have time left count down.
            foreach (var userCookSpot in UserCookSpotList.Where(x => x.Tool != null && x.RemainTime > 0))
            {
                // The time left never goes below 0, even during a long catch-up.
                int remainTime = Math.Max(0, userCookSpot.RemainTime - seconds);
                userCookSpot.RushGem = GetRushGem(remainTime);
                if (remainTime == 0)
                {
                    // A spot whose time runs out becomes ready to collect.
                    userCookSpot.ActionType = "Finish";
                }
                userCookSpot.RemainTime = remainTime;
            }
        }

        #endregion

        #region Ingredients & shop

        public List<UserIngredient> UserIngredientList { get; private set; }

        public List<UserShopSlot> UserShopSlotList { get; private set; }

        public UserIngredient GetUserIngredient(int ingredientId)
        {
            // This throws for an ingredient id that has no user row.
            return _userIngredientDict[ingredientId];
        }

        public Ingredient GetIngredient(int ingredientId)
        {
            return Get(_ingredientDict, ingredientId);
        }

        public Ingredient GetIngredient(string ingredientType, int rarity)
        {
            // This gives the first ingredient of the type and rarity, or null.
            return _ingredientDict.Values.FirstOrDefault(x => x.IngredientType == ingredientType && x.Rarity == rarity);
        }

        public void EarnIngredient(int ingredientId, int quantity)
        {
            // A negative quantity takes ingredients away. Neither the floor nor the capacity is
            // checked here.
            var userIngredient = _userIngredientDict[ingredientId];
            userIngredient.Quantity += quantity;
            UserIngredientDao.Save(userIngredient);
        }

        public UserShopSlot GetUserShopSlot(int slot)
        {
            return Get(_userShopSlotDict, slot);
        }

        public int GetTotalIngredientQuantity()
        {
            // Storage counts all ingredients together.
            return UserIngredientList.Sum(x => x.Quantity);
        }

        /// True while storage holds less than the current level's capacity.
        public bool CanEarnIngredient()
        {
            // For example, with a capacity of 50, a total of 49 allows more and 50 does not. The
            // current inventory level must have a config row.
            return GetTotalIngredientQuantity() < UserData.CurrentInventoryLevel.Count;
        }

        public void DiscoverIngredient(int ingredientId)
        {
            var userIngredient = _userIngredientDict[ingredientId];
            // This flag is saved at once.
            userIngredient.PatternDiscovered = true;
            UserIngredientDao.Save(userIngredient);
        }

        /// Spends the next level's price (its row's upgrade currency) and moves storage to that level.
        public void UpgradeInventory()
        {
            // This is null at the top level, so callers must check that a next level exists.
            var next = UserData.NextInventoryLevel;
            SpendCurrency(next.UpgradeCurrencyType, next.UpgradeCurrencyAmount);
            // The level change reaches RefreshLevels through the UserData change handler when
            // UserData reports it.
            UserData.InventoryLevel = next.Level;
            UserDataDao.Save(UserData);
        }

        /// Spends the offer's price (nothing for a video offer), adds the ingredient and marks the slot sold.
        public void BuyIngredient(UserShopSlot userShopSlot)
        {
            // The slot's priced copy is used, so the modified price is the one that is paid.
            var offer = userShopSlot.ShopBuyConfig;
            // An offer unlocked by something other than a currency costs nothing here.
            if (IsCurrency(offer.UnlockType))
            {
                SpendCurrency(offer.UnlockType, offer.UnlockRequireAmount);
            }
            EarnIngredient(offer.IngredientId, offer.Quantity);
            // A sold slot stays sold until the next roll.
            userShopSlot.Purchased = true;
            UserShopSlotDao.Save(userShopSlot);
        }

        public int GetShopBuyRefreshTime()
        {
            // The float config is truncated to whole seconds.
            return (int)GetGeneralConfig("ShopBuyRefreshTime");
        }

        /// Rolls a new offer for every unlocked slot, restarts the countdown and raises the HUD bubble.
        public void RefreshShop()
        {
            // Locked slots keep no offer until UnlockShopSlots rolls one.
            UserShopSlotList.Where(x => x.IsUnlocked).ToList().ForEach(RollShopSlot);
            UserData.ShopBuyRefreshRemainTime = GetShopBuyRefreshTime();
            // This raises the flag for the HUD bubble. ResetShowShopRefreshed clears it.
            UserData.ShowShopRefreshed = true;
            UserDataDao.Save(UserData);
        }

        public void ResetShowShopRefreshed()
        {
            UserData.ShowShopRefreshed = false;
            UserDataDao.Save(UserData);
        }

        private UserShopSlot NewUserShopSlot(int slot, bool isUnlocked)
        {
            var userShopSlot = new UserShopSlot { Slot = slot, IsUnlocked = isUnlocked };
            if (isUnlocked)
            {
                // A locked slot gets no offer.
                RollShopSlot(userShopSlot);
            }
            return userShopSlot;
        }

        /// A weighted pick among the slot's offers for the diner level; none leaves the slot empty.
        private void RollShopSlot(UserShopSlot userShopSlot)
        {
            int level = UserData.DinerLevel;
            // Offers are limited to the slot and the current level range. With none, PickByWeight
            // returns null and the slot is left empty.
            var offer = PickByWeight(_shopBuyConfigDict.Values.Where(x => x.Slot == userShopSlot.Slot && x.StartDinerLevel <= level && level <= x.EndDinerLevel), x => x.Weight);
            userShopSlot.ShopBuyConfigId = offer == null ? 0 : offer.ShopBuyConfigId;
            // Slots made on the first launch come before the buff rows, when no effect can be on.
            userShopSlot.PriceModifier = UserBuffList == null ? 1f : ShopPriceFactor();
            // The price is set after the modifier, so an active price effect is applied at the
            // roll.
            PriceShopSlot(userShopSlot);
            // A new offer can be bought again.
            userShopSlot.Purchased = false;
        }

        /// The slot carries its offer at the price its modifier sets, so the shop shows and spends one price.
        private void PriceShopSlot(UserShopSlot userShopSlot)
        {
            var offer = Get(_shopBuyConfigDict, userShopSlot.ShopBuyConfigId);
            // A modifier of 1, or of 0 or below, uses the shared config row unchanged.
            if (offer != null && userShopSlot.PriceModifier > 0 && userShopSlot.PriceModifier != 1f)
            {
                // The copy carries only the fields listed, with the price rounded. For example,
                // 200 at 0.8 costs 160.
                offer = new ShopBuyConfig
                {
                    ShopBuyConfigId = offer.ShopBuyConfigId, Slot = offer.Slot, IngredientId = offer.IngredientId, Quantity = offer.Quantity,
                    UnlockType = offer.UnlockType, UnlockRequireAmount = (int)Math.Round(offer.UnlockRequireAmount * userShopSlot.PriceModifier)
                };
            }
            userShopSlot.ShopBuyConfig = offer;
        }

        /// Opens the slots the diner level has reached, each with a fresh offer.
        private void UnlockShopSlots()
        {
            // A slot opens only once its ShopSlot is linked and the diner level has reached the
            // slot's unlock level.
            foreach (var userShopSlot in UserShopSlotList.Where(x => !x.IsUnlocked && x.ShopSlot != null && x.ShopSlot.UnlockDinerLevel <= UserData.DinerLevel))
            {
                userShopSlot.IsUnlocked = true;
                RollShopSlot(userShopSlot);
            }
        }

        /// Counts the offer refresh down; when it runs out the shop refreshes and the leftover seconds count on.
        private void AdvanceShop(int seconds)
        {
            // For example, with a refresh time of 3600, a remaining time of 100 and 1 second
            // passing, 99 seconds are left.
            int remain = UserData.ShopBuyRefreshRemainTime - seconds;
            if (remain > 0)
            {
                UserData.ShopBuyRefreshRemainTime = remain;
                return;
            }
            RefreshShop();
            // The overshoot carries over. For example, 100 left and 5000 passed gives 3600 − (4900
            // % 3600) = 2300. The shop rolls once, however many periods went by.
            UserData.ShopBuyRefreshRemainTime = GetShopBuyRefreshTime() - (-remain % GetShopBuyRefreshTime());
        }

        private static T PickByWeight<T>(IEnumerable<T> rows, Func<T, float> weight) where T : class
        {
            // The rows are listed once, so the weights are summed and walked over the same set.
            var list = rows.ToList();
            // SecureRandom.value lies in [0, 1], so the roll lies in [0, total].
            float roll = SecureRandom.value * list.Sum(weight);
            foreach (var row in list)
            {
                // For example, weights 1 and 3 with a roll of 2.5 give 1.5 and then −1.5, so the
                // second row is picked.
                roll -= weight(row);
                if (roll < 0)
                {
                    return row;
                }
            }
            // This is reached when the roll equals the total or every weight is 0, and it gives
            // the last row. An empty list gives null.
            return list.LastOrDefault();
        }

        #endregion

        #region Tools

        public Dictionary<int, UserTool> UserToolDict { get; private set; }

        public List<UserToolSpot> UserToolSpotList { get; private set; }

        public UserToolSpot GetUserToolSpot(string toolType)
        {
            // This gives null for a tool type that has no spot.
            return Get(_userToolSpotDict, toolType);
        }

        public Tool GetTool(int toolId)
        {
            return Get(_toolDict, toolId);
        }

        public Tool GetTool(string toolType, int rarity)
        {
            // This gives the first tool of the type and rarity, or null.
            return _toolDict.Values.FirstOrDefault(x => x.ToolType == toolType && x.Rarity == rarity);
        }

        /// Free when free is true; otherwise spends the tool's unlock price.
        public void UnlockUserTool(UserTool userTool, bool free)
        {
            if (!free)
            {
                // When not free, the tool's UnlockType must be a currency, or AddCurrency throws.
                SpendCurrency(userTool.Tool.UnlockType, userTool.Tool.UnlockRequireAmount);
            }
            userTool.IsUnlocked = true;
            UserToolDao.Save(userTool);
        }

        /// The type's first tool (lowest rarity, then order); its unlock level is the type's.
        public Tool GetTool(string toolType)
        {
            return _toolDict.Values.Where(x => x.ToolType == toolType).OrderBy(x => x.Rarity).ThenBy(x => x.Order).FirstOrDefault();
        }

        /// Places the tool on the tool spot of its type.
        public void AssignUserTool(UserTool userTool)
        {
            // The indexer throws for a tool type that has no spot. Cooks that are running keep
            // their own ToolId.
            var userToolSpot = _userToolSpotDict[userTool.Tool.ToolType];
            userToolSpot.ToolId = userTool.ToolId;
            UserToolSpotDao.Save(userToolSpot);
        }

        public void ReadUserTool(UserTool userTool)
        {
            userTool.IsNew = false;
            UserToolDao.Save(userTool);
        }

        public bool HasNewTool(string toolType = null)
        {
            // A tool's new flag shows only once its unlock level has been reached. A null type
            // asks about every type.
            return UserToolDict.Values.Any(x => x.IsNew && x.Tool.UnlockDinerLevel <= UserData.DinerLevel
                && (toolType == null || x.Tool.ToolType == toolType));
        }
        /// Seconds a cook with this tool takes.
        public int GetUserToolGachaTime(UserTool userTool)
        {
            // This returns the tool's GachaTime with the cook period effects applied, and at least
            // 1 second.
            return CookTimeWithEffects(userTool.Tool.GachaTime);
        }

        #endregion

        #region Player skills

        public Dictionary<int, UserPlayerSkill> UserPlayerSkillDict { get; private set; }

        /// Spends the next level's price and moves to that level; an upgraded skill is no longer new.
        public void UpgradePlayerSkill(UserPlayerSkill userPlayerSkill)
        {
            // This is null at the top level, so callers must check that a next level exists.
            var next = userPlayerSkill.NextPlayerSkillLevel;
            SpendCurrency(next.UpgradeCurrencyType, next.UpgradeCurrencyAmount);
            // The level rows are linked before Level is assigned, as the comment on
            // LinkPlayerSkillLevels requires.
            LinkPlayerSkillLevels(userPlayerSkill, next.Level);
            userPlayerSkill.IsNew = false;
            userPlayerSkill.Level = next.Level;
            UserPlayerSkillDao.Save(userPlayerSkill);
        }

        public bool HasNewPlayerSkill()
        {
            return UserPlayerSkillDict.Values.Any(x => x.IsNew && x.PlayerSkill.UnlockDinerLevel <= UserData.DinerLevel);
        }

        #endregion

        #region Customization

        public Dictionary<int, UserCustomization> UserCustomizationDict { get; private set; }

        public Customization GetCustomization(int customizationId)
        {
            // This gives null for an unknown id.
            return Get(_customizationDict, customizationId);
        }

        public UserCustomization GetUserCustomization(int customizationId)
        {
            // This throws for a customization id that has no user row.
            return UserCustomizationDict[customizationId];
        }

        public UserCustomizationSpot GetUserCustomizationSpot(string customizationType)
        {
            // This throws for a customization type that has no spot.
            return _userCustomizationSpotDict[customizationType];
        }

        public void AssignUserCustomization(UserCustomization userCustomization)
        {
            // Both the id and the linked row are set, so the spot needs no relinking.
            var spot = _userCustomizationSpotDict[userCustomization.Customization.CustomizationType];
            spot.Customization = userCustomization.Customization;
            spot.CustomizationId = userCustomization.CustomizationId;
            UserCustomizationSpotDao.Save(spot);
        }

        /// Free when free is true; otherwise spends the customization's unlock price.
        public void UnlockUserCustomization(UserCustomization userCustomization, bool free = true)
        {
            if (!free)
            {
                // Customizations use UnlockCurrencyAmount, not the UnlockRequireAmount that tools
                // use.
                SpendCurrency(userCustomization.Customization.UnlockType, userCustomization.Customization.UnlockCurrencyAmount);
            }
            userCustomization.IsUnlocked = true;
            UserCustomizationDao.Save(userCustomization);
            // Only customizations flagged with UpdateAchievement advance the UnlockCustomization
            // counter.
            if (userCustomization.Customization.UpdateAchievement)
            {
                UpdateAchievementAmount("UnlockCustomization", 1);
            }
        }

        public void ReadUserCustomization(UserCustomization userCustomization)
        {
            userCustomization.IsNew = false;
            UserCustomizationDao.Save(userCustomization);
        }

        /// An empty type asks about every type; trigger-event items count only once owned, as the panels show them.
        public bool HasNewCustomization(string customizationType)
        {
            return UserCustomizationDict.Values.Any(x => x.IsNew && x.Customization.UnlockDinerLevel <= UserData.DinerLevel
                && (x.Customization.UnlockType != "TriggerEvent" || x.IsUnlocked)
                && (string.IsNullOrEmpty(customizationType) || x.Customization.CustomizationType == customizationType));
        }

        public bool HasUnlockedPet()
        {
            // This is true once any KitchenPet customization is unlocked.
            return UserCustomizationDict.Values.Any(x => x.IsUnlocked && x.Customization.CustomizationType == "KitchenPet");
        }

        #endregion

        #region Achievements

        public List<Achievement> AchievementList { get; private set; }

        public List<UserAchievement> UserAchievementList { get; private set; }

        /// The next level's amount is reached and a level is left to collect.
        public bool CanCollectUserAchievementReward(UserAchievement userAchievement)
        {
            var achievement = userAchievement.Achievement;
            // For example, with a row at level 2 needing 50, a counter at level 1 with 60 can
            // collect.
            return achievement != null && userAchievement.Level < achievement.Level && userAchievement.Amount >= achievement.Amount;
        }

        /// Pays the level's reward, moves to the next level's row and refreshes the HUD flag.
        public void CollectUserAchievementReward(UserAchievement userAchievement)
        {
            var achievement = userAchievement.Achievement;
            // The shown row's reward is paid in its currency.
            EarnCurrency(achievement.RewardCurrencyType, achievement.RewardCurrencyAmount);
            var level = achievement.Level;
            // The row moves to the next higher level. At the last level it stays on the same row.
            userAchievement.Achievement = AchievementList.Where(x => x.AchievementType == userAchievement.AchievementType && x.Level > level)
                .OrderBy(x => x.Level).FirstOrDefault() ?? achievement;
            // The counter records the level just collected. At the last level this makes Level
            // equal to the row's Level, so collecting stops.
            userAchievement.Level = level;
            UserAchievementDao.Save(userAchievement);
            // The HUD flag is refreshed after the change.
            RefreshHasAchievementReward();
        }

        /// Keeps UserData.HasAchievementReward (the HUD notice) current; call after any achievement change.
        private void RefreshHasAchievementReward()
        {
            // This is true while any counter can collect.
            UserData.HasAchievementReward = UserAchievementList.Any(CanCollectUserAchievementReward);
        }

        /// Adds to the counter of that type; a type without achievement rows counts nothing.
        public void UpdateAchievementAmount(string achievementType, int amount)
        {
            // This gives null for a type that has no counter, so the amount is dropped.
            var userAchievement = Get(_userAchievementDict, achievementType);
            if (userAchievement == null)
            {
                return;
            }
            userAchievement.Amount += amount;
            UserAchievementDao.Save(userAchievement);
            RefreshHasAchievementReward();
        }

        #endregion

        #region Tutorials

        /// Keyed by tutorial name, in row order.
        public Dictionary<string, UserTutorial> UserTutorialDict { get; private set; }

        public UserTutorial GetUserTutorial(string tutorialName)
        {
            // This throws for a tutorial name that has no row.
            return UserTutorialDict[tutorialName];
        }

        public bool IsTutorialStarted(string tutorialName)
        {
            var userTutorial = Get(UserTutorialDict, tutorialName);
            return userTutorial != null && userTutorial.ActionType == "Started";
        }

        public bool IsTutorialFinished(string tutorialName)
        {
            var userTutorial = Get(UserTutorialDict, tutorialName);
            return userTutorial != null && userTutorial.ActionType == "Finished";
        }

        /// Starts a tutorial that has not run yet and whose required tutorial (if any) is finished.
        public bool CheckStartTutorial(string tutorialName)
        {
            var userTutorial = Get(UserTutorialDict, tutorialName);
            // Only a tutorial still in "None" can start, so a started or finished one is never
            // restarted.
            if (userTutorial == null || userTutorial.ActionType != "None")
            {
                return false;
            }
            // A tutorial with a requirement waits until that tutorial is finished.
            if (!string.IsNullOrEmpty(userTutorial.RequireTutorialName) && !IsTutorialFinished(userTutorial.RequireTutorialName))
            {
                return false;
            }
            userTutorial.ActionType = "Started";
            UserTutorialDao.Save(userTutorial);
            return true;
        }

        /// Finishes a tutorial (started or not), then starts the tutorials that require it.
        public void CheckFinishTutorial(string tutorialName)
        {
            var userTutorial = Get(UserTutorialDict, tutorialName);
            // Finishing is idempotent, so a second call does nothing.
            if (userTutorial == null || userTutorial.ActionType == "Finished")
            {
                return;
            }
            // This moves from "None" or "Started" directly to "Finished".
            userTutorial.ActionType = "Finished";
            UserTutorialDao.Save(userTutorial);
            // Each follower of this tutorial gets a start check. A follower that has already run
            // is left alone.
            foreach (var next in UserTutorialDict.Values.Where(x => x.RequireTutorialName == tutorialName).ToList())
            {
                CheckStartTutorial(next.TutorialName);
            }
        }

        public bool HasTutorialActivated()
        {
            // This is true while any tutorial is in progress.
            return UserTutorialDict.Values.Any(x => x.ActionType == "Started");
        }

        public int GetTutorialNpc(string tutorialName)
        {
            int npcId;
            // This gives 0 when the tutorial has no text row or no npc.
            return _tutorialNpc.TryGetValue(tutorialName, out npcId) ? npcId : 0;
        }

        #endregion

        #region NPC & events & challenge

        public List<UserChefChallengeRecipe> UserChefChallengeRecipeList { get; private set; }

        public Npc GetNpc(int npcId)
        {
            return Get(_npcDict, npcId);
        }

        public TriggerEvent GetTriggerEvent(int triggerEventId)
        {
            return Get(_triggerEventDict, triggerEventId);
        }

        public List<TriggerEventScene> GetTriggerEventSceneList(int triggerEventId)
        {
            // These are the event's scenes in row order.
            return _triggerEventSceneList.Where(x => x.TriggerEventId == triggerEventId).ToList();
        }

        /// True when a next diner level exists and every slot challenged for it is completed.
        public bool CanCompleteChefChallenge()
        {
            var challenged = UserChefChallengeRecipeList.Where(x => x.ChefChallengeRecipe != null).ToList();
            // It needs a next level and at least one slot with a challenge. With no challenged
            // slots it is false.
            return UserData.NextDinerLevel != null && challenged.Count > 0 && challenged.All(x => x.Completed);
        }

        /// A random npc that the diner level has unlocked, or null.
        public Npc GetRandomNpc()
        {
            // The npcs are sorted by id, so the random index has a fixed order.
            var npcs = _npcDict.Values.Where(x => x.UnlockDinerLevel <= UserData.DinerLevel).OrderBy(x => x.NpcId).ToList();
            return npcs.Count == 0 ? null : npcs[SecureRandom.Range(0, npcs.Count)];
        }

        /// Makes the npc the visitor now and remembers that the player has met it.
        public void ForceUpdateCurrentNpc(int npcId)
        {
            // The meeting is recorded before the npc is shown, and it is tracked only the first
            // time.
            TrackFirstOpenStats(string.Format(NpcMetStats, npcId));
            SetCurrentNpc(GetNpc(npcId));
        }

        /// False until the npc's intro has played (ForceUpdateCurrentNpc).
        public bool HasMetNpc(int npcId)
        {
            var userFirstOpen = Get(_userFirstOpenDict, string.Format(NpcMetStats, npcId));
            return userFirstOpen != null && userFirstOpen.Opened;
        }

        /// <summary>
        /// For example, npc 7 gives "firstmeet_npc_7".
        /// </summary>
        private const string NpcMetStats = "firstmeet_npc_{0}";

        /// Null (no npc) starts the wait for the next visitor.
        private void SetCurrentNpc(Npc npc)
        {
            UserData.CurrentNpcId = npc == null ? 0 : npc.NpcId;
            // No npc restarts the NpcAppearTime wait, and an arriving npc clears the wait.
            UserData.NpcAppearRemainTime = npc == null ? (int)GetGeneralConfig("NpcAppearTime") : 0;
            UserData.CurrentNpc = npc;
            UserDataDao.Save(UserData);
        }

        /// The wait starts once the tutorials are done; a random unlocked npc arrives when it runs out.
        private void AdvanceNpc(int seconds)
        {
            // No countdown runs while an npc is visiting.
            if (UserData.CurrentNpc != null)
            {
                return;
            }
            if (!IsTutorialFinished("FinishDialog"))
            {
                // The wait is held full until FinishDialog is finished.
                UserData.NpcAppearRemainTime = (int)GetGeneralConfig("NpcAppearTime");
                return;
            }
            UserData.NpcAppearRemainTime -= seconds;
            if (UserData.NpcAppearRemainTime <= 0)
            {
                // When no npc is unlocked, SetCurrentNpc(null) restarts the wait. A catch-up
                // brings at most one npc.
                SetCurrentNpc(GetRandomNpc());
            }
        }

        /// A random startable event of the type for the npc, or null.
        public TriggerEvent GetRandomTriggerEvent(string triggerEventType, int npcId)
        {
            // These are events of the type for the npc that can start now, sorted by id before the
            // random pick.
            var events = _triggerEventDict.Values.Where(x => x.TriggerEventType == triggerEventType && x.NpcId == npcId && CanTriggerEvent(x))
                .OrderBy(x => x.TriggerEventId).ToList();
            return events.Count == 0 ? null : events[SecureRandom.Range(0, events.Count)];
        }

        /// The diner level is in the event's range and the player can pay its input.
        public bool CanTriggerEvent(TriggerEvent triggerEvent)
        {
            int level = UserData.DinerLevel;
            // An event with an input amount of 0 or less is free. Otherwise its InputType must be
            // a currency, or GetCurrency throws.
            return triggerEvent != null && triggerEvent.StartDinerLevel <= level && level <= triggerEvent.EndDinerLevel
                && (triggerEvent.InputAmount <= 0 || CanSpendCurrency(triggerEvent.InputType, triggerEvent.InputAmount));
        }

        public List<TriggerEventOption> GetTriggerEventOptionList(int triggerEventId)
        {
            // These are the event's options in id order.
            return _triggerEventOptionList.Where(x => x.TriggerEventId == triggerEventId).OrderBy(x => x.TriggerEventOptionId).ToList();
        }

        /// A count for earnings, seconds for time effects, a fraction for percentages.
        public float GetTriggerEventOptionOutputAmount(TriggerEventOption triggerEventOption)
        {
            // The raw output amount is returned. Each output type reads it in its own way.
            return triggerEventOption.OutputAmount;
        }

        /// Pays the event's input, then applies the option: an earning, a customization, a refresh-time change
        /// or a timed effect kept in the user_buff row whose buff type is the output type. An npc's event sends it away.
        public void ApplyTriggerEventOption(TriggerEventOption triggerEventOption, int referenceId)
        {
            // The option's event must exist, or the next line throws.
            var triggerEvent = GetTriggerEvent(triggerEventOption.TriggerEventId);
            if (triggerEvent.InputAmount > 0)
            {
                // The input is spent before the output is applied. An unknown output type throws
                // after this point.
                SpendCurrency(triggerEvent.InputType, triggerEvent.InputAmount);
            }
            float amount = GetTriggerEventOptionOutputAmount(triggerEventOption);
            switch (triggerEventOption.OutputType)
            {
                case "EarnCoin":
                case "EarnGem":
                case "EarnCash":
                case "EarnMagicPowder":
                    // Substring(4) drops "Earn". For example, "EarnGem" becomes "Gem".
                    EarnCurrency(triggerEventOption.OutputType.Substring(4), (int)amount);
                    break;
                case "EarnIngredient":
                    // The caller gives the ingredient to be earned.
                    EarnIngredient(referenceId, (int)amount);
                    break;
                case "UnlockCustomization":
                    // This throws for a customization id that has no user row.
                    var userCustomization = GetUserCustomization(triggerEventOption.OutputReferenceId);
                    if (!userCustomization.IsUnlocked)
                    {
                        UnlockUserCustomization(userCustomization);
                    }
                    break;
                case "IncreaseShopRefreshTime":
                case "DecreaseShopRefreshTime":
                    int sign = triggerEventOption.OutputType == "IncreaseShopRefreshTime" ? 1 : -1;
                    // The time never drops below 1. For example, 100 left with a 300 decrease
                    // gives 1, and the next tick refreshes the shop.
                    UserData.ShopBuyRefreshRemainTime = Math.Max(1, UserData.ShopBuyRefreshRemainTime + sign * (int)amount);
                    break;
                case "AutoMagicPowder":
                    // activeOnly false also finds an expired row, which is then extended. A buff
                    // row of this type must exist.
                    ExtendBuff(ActiveBuff("AutoMagicPowder", false), 1, (int)amount);
                    break;
                case "IncreaseCookPeriod":
                case "DecreaseCookPeriod":
                    // The option sets the effect's amount. Its length is TriggerEventEffectTime.
                    ExtendBuff(ActiveBuff(triggerEventOption.OutputType, false), amount, (int)GetGeneralConfig("TriggerEventEffectTime"));
                    break;
                case "IncreaseShopPrice":
                case "DecreaseShopPrice":
                    // The buff is extended first so that ShopPriceFactor sees it.
                    ExtendBuff(ActiveBuff(triggerEventOption.OutputType, false), amount, (int)GetGeneralConfig("TriggerEventEffectTime"));
                    // Unsold slots are repriced from the base config. Sold slots keep their old
                    // price.
                    foreach (var userShopSlot in UserShopSlotList.Where(x => !x.Purchased))
                    {
                        userShopSlot.PriceModifier = ShopPriceFactor();
                        PriceShopSlot(userShopSlot);
                        UserShopSlotDao.Save(userShopSlot);
                    }
                    break;
                default:
                    throw new ArgumentException("Unknown trigger event output " + triggerEventOption.OutputType);
            }
            var userTriggerEvent = _userTriggerEventDict[triggerEvent.TriggerEventId];
            // The count is saved per event.
            userTriggerEvent.TriggerCount++;
            UserTriggerEventDao.Save(userTriggerEvent);
            if (triggerEvent.TriggerEventType == "Npc")
            {
                // The npc of an "Npc" event leaves after the option.
                SetCurrentNpc(null);
            }
            // UserData is saved because the refresh time may have changed.
            UserDataDao.Save(UserData);
        }

        /// The user_buff row of the type; with activeOnly, null unless time is left on it.
        private UserBuff ActiveBuff(string buffType, bool activeOnly = true)
        {
            // The first matching row in list order is used.
            return UserBuffList.FirstOrDefault(x => x.Buff != null && x.Buff.BuffType == buffType && (!activeOnly || x.RemainTime > 0));
        }

        /// A cook's seconds with the cook period effects: plus IncreaseCookPeriod's seconds, less DecreaseCookPeriod's fraction.
        private int CookTimeWithEffects(int seconds)
        {
            var increase = ActiveBuff("IncreaseCookPeriod");
            var decrease = ActiveBuff("DecreaseCookPeriod");
            float time = seconds + (increase == null ? 0 : increase.BuffAmount);
            // For example, 60 seconds plus 30 at a 0.25 decrease gives 90 × 0.75 = 67.5, which
            // rounds to even as 68. The result is never below 1.
            return Math.Max(1, (int)Math.Round(time * (decrease == null ? 1f : 1f - decrease.BuffAmount)));
        }

        /// The shop price factor of the effects: IncreaseShopPrice's fraction added, DecreaseShopPrice's taken off.
        private float ShopPriceFactor()
        {
            var increase = ActiveBuff("IncreaseShopPrice");
            var decrease = ActiveBuff("DecreaseShopPrice");
            // For example, a 0.2 increase and a 0.5 decrease give 0.7. The floor is 0, and
            // PriceShopSlot leaves a factor of 0 at the base price.
            return Math.Max(0f, 1f + (increase == null ? 0 : increase.BuffAmount) - (decrease == null ? 0 : decrease.BuffAmount));
        }

        /// The npc's quiz for the current diner level, or null.
        public FoodQuizConfig GetFoodQuizConfig(int npcId)
        {
            int level = UserData.DinerLevel;
            // This is the npc's first quiz whose level range holds the current diner level.
            return _foodQuizConfigList.FirstOrDefault(x => x.NpcId == npcId && x.StartDinerLevel <= level && level <= x.EndDinerLevel);
        }

        /// The visiting npc has a quiz at this level and the player owns enough dishes to deal it.
        public bool CanStartFoodQuiz()
        {
            var foodQuizConfig = GetFoodQuizConfig(UserData.CurrentNpcId);
            // At least the quiz's RecipeCount unlocked dishes are needed, and at least 1.
            return foodQuizConfig != null && UserRecipeDict.Values.Count(x => x.IsUnlocked) >= Math.Max(1, foodQuizConfig.RecipeCount);
        }

        /// MatchTagReward for each wished tag the dish has, plus BonusReward when it has them all.
        public int GetFoodQuizReward(FoodQuizConfig foodQuizConfig, int matchCount, bool isWin)
        {
            // For example, MatchTagReward 10 with 2 matches plus a BonusReward of 50 for a win
            // gives 70.
            return matchCount * foodQuizConfig.MatchTagReward + (isWin ? foodQuizConfig.BonusReward : 0);
        }

        /// Pays the reward, counts each matched tag and a win, and sends the npc away.
        public void CompleteFoodQuiz(FoodQuizConfig foodQuizConfig, List<Tag> matchTagList, bool isWin)
        {
            int reward = GetFoodQuizReward(foodQuizConfig, matchTagList.Count, isWin);
            // A zero reward earns nothing.
            if (reward > 0)
            {
                EarnCurrency(foodQuizConfig.RewardCurrencyType, reward);
            }
            foreach (var tag in matchTagList)
            {
                // This throws for a tag that has no user row.
                var userTag = _userTagDict[tag.TagId];
                userTag.MatchCount++;
                UserTagDao.Save(userTag);
            }
            if (isWin)
            {
                UserStats.WinFoodQuizCount++;
                UserStatsDao.Save(UserStats);
            }
            // The npc leaves whether the quiz was won or not.
            SetCurrentNpc(null);
        }

        /// Gives the new level's SpecificDish (reference id = recipe) and RandomOwnedDish (an unlocked dish, else a
        /// reachable one) slots their dish, with the hint countdown when that dish is locked and unhinted.
        private void SetUpChefChallenge()
        {
            // Only open challenge slots that have no dish yet are set up.
            foreach (var slot in UserChefChallengeRecipeList.Where(x => x.ChefChallengeRecipe != null && !x.Completed && x.RecipeId == 0))
            {
                var challenge = slot.ChefChallengeRecipe;
                if (challenge.ChefChallengeType == "RandomOwnedDish")
                {
                    // These are the dishes already on slots, so a new slot does not repeat one of
                    // them.
                    var taken = UserChefChallengeRecipeList.Select(x => x.RecipeId).ToList();
                    var owned = UserRecipeDict.Values.Where(x => x.IsUnlocked && !taken.Contains(x.RecipeId)).OrderBy(x => x.RecipeId).ToList();
                    if (owned.Count == 0)
                    {
                        // With no owned dish free, a reachable dish is used instead.
                        owned = UserRecipeDict.Values.Where(x => x.Recipe != null && x.Recipe.UnlockDinerLevel <= UserData.DinerLevel && !taken.Contains(x.RecipeId)).OrderBy(x => x.RecipeId).ToList();
                    }
                    // No candidate leaves RecipeId at 0.
                    slot.RecipeId = owned.Count == 0 ? 0 : owned[SecureRandom.Range(0, owned.Count)].RecipeId;
                }
                else if (challenge.ChefChallengeType == "SpecificDish")
                {
                    // The challenge row's ReferenceId is the recipe.
                    slot.RecipeId = challenge.ReferenceId;
                }
                if (slot.RecipeId == 0)
                {
                    // A slot without a dish cannot be met by SpecificDish or RandomOwnedDish.
                    continue;
                }
                slot.Recipe = Get(RecipeDict, slot.RecipeId);
                var userRecipe = UserRecipeDict[slot.RecipeId];
                // The hint countdown runs only for a dish that is locked and has no hint. For
                // example, a ShowHintTime of 600 starts a 600-second wait.
                slot.ShowHintRemainTime = userRecipe.IsUnlocked || userRecipe.ShowHint ? 0 : slot.Recipe.ShowHintTime;
                UserChefChallengeRecipeDao.Save(slot);
            }
        }

        /// A challenge dish's hint shows for free when its countdown runs out.
        private void AdvanceChefChallenge(int seconds)
        {
            foreach (var slot in UserChefChallengeRecipeList.Where(x => x.ShowHintRemainTime > 0 && !x.Completed))
            {
                // The countdown never goes below 0.
                slot.ShowHintRemainTime = Math.Max(0, slot.ShowHintRemainTime - seconds);
                if (slot.ShowHintRemainTime == 0)
                {
                    // The dish's hint is shown when its time runs out.
                    ShowHintUserRecipe(UserRecipeDict[slot.RecipeId]);
                }
            }
        }

        /// Levels the diner up once every challenge dish is served.
        public void CompleteChefChallenge()
        {
            if (CanCompleteChefChallenge())
            {
                // This does nothing until every challenged slot is completed.
                DinerLevelUp();
            }
        }

        public void UpdateChefChallengeBubbleShown()
        {
            UserData.ChefChallengeBubbleShown = true;
            UserDataDao.Save(UserData);
        }

        /// Clears the challenge, moves to the next level (which sets up its challenge), pays the level's reward group
        /// and asks for the level-up panel; the next challenge's bubble shows again.
        public void DinerLevelUp()
        {
            var next = UserData.NextDinerLevel;
            if (next == null)
            {
                // At the top level there is nothing to do.
                return;
            }
            // The slots are cleared first, so the RefreshLevels triggered by the level change sets
            // them up again.
            foreach (var slot in UserChefChallengeRecipeList)
            {
                slot.Completed = false;
                slot.RecipeId = 0;
                slot.Recipe = null;
                slot.Shiny = false;
                slot.ShowHintRemainTime = 0;
                UserChefChallengeRecipeDao.Save(slot);
            }
            UserData.ChefChallengeBubbleShown = false;
            UserData.ShowDinerLevelUp = true;
            // The level change reaches RefreshLevels through the change handler when UserData
            // reports it.
            UserData.DinerLevel = next.Level;
            // The new level's reward group is paid. Tools and customizations already owned become
            // refunds.
            EarnRewardGroup(next.RewardGroup);
            UserDataDao.Save(UserData);
        }

        #endregion

        #region Shop gacha & buffs

        public Dictionary<int, UserShopGacha> UserShopGachaDict { get; private set; }

        public List<UserBuff> UserBuffList { get; private set; }

        public UserShopGacha GetUserShopGacha(int shopGachaId)
        {
            // This throws for a gacha id that has no user row.
            return UserShopGachaDict[shopGachaId];
        }

        public UserBuff GetUserBuff(int buffId)
        {
            // This throws for a buff id that has no user row.
            return _userBuffDict[buffId];
        }

        /// A weighted pick of the gacha's configs for the diner level: its two ingredients with their quantities.
        public List<GachaItemInfo> GetGachaIngredientList(int shopGachaId, ref int shopGachaConfigId)
        {
            int level = UserData.DinerLevel;
            // A config must match the gacha and the level, because a null pick throws below.
            var config = PickByWeight(_shopGachaConfigList.Where(x => x.ShopGachaId == shopGachaId && x.StartDinerLevel <= level && level <= x.EndDinerLevel), x => x.Weight);
            // The picked config id goes back through the ref parameter.
            shopGachaConfigId = config.ShopGachaConfigId;
            return new List<GachaItemInfo>
            {
                new GachaItemInfo { Ingredient = GetIngredient(config.IngredientType1, config.IngredientRarity1), IngredientQuantity = config.IngredientQuantity1 },
                new GachaItemInfo { Ingredient = GetIngredient(config.IngredientType2, config.IngredientRarity2), IngredientQuantity = config.IngredientQuantity2 }
            };
        }

        /// A weighted pick of the gacha's bonuses for the diner level, or null when it has none.
        public ShopGachaBonus GetShopGachaBonus(int shopGachaId)
        {
            int level = UserData.DinerLevel;
            // This gives null when no bonus matches the gacha and level.
            return PickByWeight(_shopGachaBonusList.Where(x => x.ShopGachaId == shopGachaId && x.StartDinerLevel <= level && level <= x.EndDinerLevel), x => x.Weight);
        }

        public int GetShopGachaStep(UserShopGacha userShopGacha)
        {
            return userShopGacha.ShopGacha.Step;
        }

        /// Spends one energy; the countdown to the next energy starts if it is not running.
        public void UseShopGachaEnergy(UserShopGacha userShopGacha)
        {
            // Energy never drops below 0.
            userShopGacha.Energy = Math.Max(0, userShopGacha.Energy - 1);
            // A countdown that is already running keeps its time, and only a stopped one starts.
            if (userShopGacha.EnergyRefreshRemainTime <= 0)
            {
                userShopGacha.EnergyRefreshRemainTime = (int)GetGeneralConfig("ShopGachaEnergyRefreshTime");
            }
            UserShopGachaDao.Save(userShopGacha);
        }

        public void ResetShopGachaEnergy(UserShopGacha userShopGacha)
        {
            // Energy is refilled to the current maximum, and the countdown stops.
            userShopGacha.Energy = userShopGacha.MaxEnergy;
            userShopGacha.EnergyRefreshRemainTime = 0;
            UserShopGachaDao.Save(userShopGacha);
        }

        public int GetShopGachaRefillGem(int shopGachaId)
        {
            // This is the same general config value for every gacha.
            return (int)GetGeneralConfig("ShopGachaRefillGem");
        }

        public bool HasDoubleShopGachaBonus()
        {
            // This is true while the DoubleShopGachaBonus effect has time left.
            return ActiveBuff("DoubleShopGachaBonus") != null;
        }

        public void ResetVideoRetryRecoverTime()
        {
            // The cooldown restarts at VideoRetryRecoverTime, and AdvanceShopGacha runs it down.
            UserData.VideoRetryRecoverTime = (int)GetGeneralConfig("VideoRetryRecoverTime");
            UserDataDao.Save(UserData);
        }

        /// Energy comes back one at a time up to the maximum; the video retry cooldown and buffs run down.
        private void AdvanceShopGacha(int seconds)
        {
            int period = (int)GetGeneralConfig("ShopGachaEnergyRefreshTime");
            foreach (var userShopGacha in UserShopGachaDict.Values)
            {
                // A stopped countdown starts a full period.
                int remain = (userShopGacha.EnergyRefreshRemainTime > 0 ? userShopGacha.EnergyRefreshRemainTime : period) - seconds;
                // For example, with a period of 300, 50 left and 400 passed: −350, then −50, then
                // 250, gaining 2 energy while below the maximum.
                while (remain <= 0 && userShopGacha.Energy < userShopGacha.MaxEnergy)
                {
                    userShopGacha.Energy++;
                    remain += period;
                }
                // At the maximum the countdown stops at 0.
                userShopGacha.EnergyRefreshRemainTime = userShopGacha.Energy < userShopGacha.MaxEnergy ? remain : 0;
            }
            // The video retry cooldown never goes below 0.
            UserData.VideoRetryRecoverTime = Math.Max(0, UserData.VideoRetryRecoverTime - seconds);
            foreach (var userBuff in UserBuffList.Where(x => x.RemainTime > 0))
            {
                // Buff time runs down here, never below 0.
                userBuff.RemainTime = Math.Max(0, userBuff.RemainTime - seconds);
            }
        }

        #endregion

        #region Store & starter pack & refunds

        public List<StoreProduct> StoreProductList { get; private set; }

        public UserStarterPack UserStarterPack { get; private set; }

        public StoreProduct GetStoreProductBySku(string sku)
        {
            // This gives null for an unknown sku.
            return StoreProductList.FirstOrDefault(x => x.Sku == sku);
        }

        public IEnumerable<UserRefund> GetUserRefundList()
        {
            // A copy is returned, so callers cannot change the list.
            return _userRefundList.ToList();
        }

        private void AddUserRefund(string refundType, int referenceId)
        {
            var userRefund = new UserRefund { RefundType = refundType, RefundReferenceId = referenceId };
            // The refund is saved at once.
            UserRefundDao.Save(userRefund);
            _userRefundList.Add(userRefund);
            // This raises the HUD refund flag.
            UserData.HasUserRefund = true;
        }

        /// The store's products whose first reward is that currency and covers the shortfall, smallest
        /// first; when none covers it, the largest. Products priced in that currency are left out.
        public List<StoreProduct> GetNotEnoughGemStoreProductList(string currencyType, int amount)
        {
            // These are store products not priced in the currency whose first reward is that
            // currency, sorted by amount and then Order.
            var offers = StoreProductList.Where(x => x.StoreType == "Store" && x.PurchaseType != currencyType)
                .Select(x => new { Product = x, Reward = GetRewardList(x.RewardGroup).FirstOrDefault() })
                .Where(x => x.Reward != null && x.Reward.RewardType == currencyType)
                .OrderBy(x => x.Reward.RewardAmount).ThenBy(x => x.Product.Order).ToList();
            var covering = offers.Where(x => x.Reward.RewardAmount >= amount).ToList();
            // For example, with gem offers of 50, 100, 300 and 1000, a shortfall of 120 gives 300
            // and 1000, and a shortfall of 2000 gives 1000 alone. No offers gives an empty list.
            return (covering.Count > 0 ? covering : offers.Skip(Math.Max(0, offers.Count - 1))).Select(x => x.Product).ToList();
        }

        public void UpdatePurchaseCount(int storeProductId)
        {
            // A product that was never bought gets a row on its first purchase.
            var userStoreProduct = Get(_userStoreProductDict, storeProductId);
            if (userStoreProduct == null)
            {
                userStoreProduct = new UserStoreProduct { StoreProductId = storeProductId };
                _userStoreProductDict.Add(storeProductId, userStoreProduct);
            }
            userStoreProduct.PurchaseCount++;
            // The count is saved at once.
            UserStoreProductDao.Save(userStoreProduct);
        }

        /// The pack has been seen, so it no longer pops up by itself.
        public void ReadUserStarterPack()
        {
            UserStarterPack.AutoPopupShown = true;
            // This is saved at once, so the pack does not pop up again after a restart.
            UserStarterPackDao.Save(UserStarterPack);
        }

        /// Grants the pack's rewards (an owned tool or customization becomes a refund); the current
        /// offer then ends as bought.
        public void PurchaseUserStarterPack(StoreProduct storeProduct)
        {
            // The rewards are granted whichever product is bought.
            EarnRewardGroup(storeProduct.RewardGroup);
            // Only the current offer's product ends the offer.
            if (UserStarterPack.StoreProduct != null && UserStarterPack.StoreProduct.StoreProductId == storeProduct.StoreProductId)
            {
                TimeoutUserStarterPack(true);
            }
        }

        /// Ends the active offer: it cools down, then the chain goes on to the config's yes (bought)
        /// or no next pack.
        public void TimeoutUserStarterPack(bool purchased)
        {
            // Only an active offer can end.
            if (UserStarterPack.ActionType != "Active")
            {
                return;
            }
            UserStarterPack.Purchased = purchased;
            // The cooldown length is StarterPackCooldownTime.
            UserStarterPack.ActionRemainTime = (int)GetGeneralConfig("StarterPackCooldownTime");
            UserStarterPack.ActionType = "Cooldown";
            UserStarterPackDao.Save(UserStarterPack);
        }

        /// The first pack starts once FinishDialog is done; an offer and its cooldown count down
        /// (time left over carries into the next step).
        private void AdvanceStarterPack(int seconds)
        {
            var pack = UserStarterPack;
            // The first pack waits for FinishDialog.
            if (pack.ActionType == "None" && IsTutorialFinished("FinishDialog"))
            {
                ActivateStarterPack(pack.StarterPackConfigId);
            }
            // Leftover time carries into the next step. For example, an offer with 100 left and
            // 500 passed ends, then a cooldown of 300 runs, and the next offer gets the last 100.
            while (seconds > 0 && (pack.ActionType == "Active" || pack.ActionType == "Cooldown"))
            {
                int step = Math.Min(seconds, pack.ActionRemainTime);
                seconds -= step;
                pack.ActionRemainTime -= step;
                if (pack.ActionRemainTime > 0)
                {
                    // Time still left on this step stops the loop.
                    break;
                }
                if (pack.ActionType == "Active")
                {
                    TimeoutUserStarterPack(false);
                }
                else
                {
                    var config = Get(_starterPackConfigDict, pack.StarterPackConfigId);
                    // The next config is chosen by Purchased. A missing config passes 0, which
                    // ends the chain unless a config with id 0 has a product.
                    ActivateStarterPack(config == null ? 0 : pack.Purchased ? config.YesNextStarterPackConfigId : config.NoNextStarterPackConfigId);
                }
            }
        }

        /// Offers the config's pack for its product's BundleDuration; no such config ends the chain.
        private void ActivateStarterPack(int starterPackConfigId)
        {
            var pack = UserStarterPack;
            var config = Get(_starterPackConfigDict, starterPackConfigId);
            var product = GetStarterPackProduct(starterPackConfigId);
            // A config with no product ends the chain as "Finished", and the loop stops.
            if (product == null)
            {
                pack.ActionRemainTime = 0;
                pack.ActionType = "Finished";
            }
            else
            {
                pack.StarterPackConfigId = starterPackConfigId;
                pack.StoreProduct = product;
                pack.Purchased = false;
                // Only packs whose config has AutoPopup start with the pop-up still to show.
                pack.AutoPopupShown = !config.AutoPopup;
                // The offer lasts the product's BundleDuration.
                pack.ActionRemainTime = product.BundleDuration;
                pack.ActionType = "Active";
            }
            UserStarterPackDao.Save(pack);
        }

        private StoreProduct GetStarterPackProduct(int starterPackConfigId)
        {
            var config = Get(_starterPackConfigDict, starterPackConfigId);
            // This is null when the config or its product is missing.
            return config == null ? null : StoreProductList.FirstOrDefault(x => x.StoreProductId == config.StoreProductId);
        }

        /// Pays back the item's price in its unlock currency, once, and drops the refund.
        public void ApplyUserRefund(UserRefund userRefund)
        {
            // A refund that is no longer in the list pays nothing, so it cannot pay twice.
            if (!_userRefundList.Remove(userRefund))
            {
                return;
            }
            var tool = userRefund.RefundType == "Tool" ? GetTool(userRefund.RefundReferenceId) : null;
            var customization = userRefund.RefundType == "Customization" ? GetCustomization(userRefund.RefundReferenceId) : null;
            // The refund is paid in the item's unlock currency, if that is a currency.
            string currencyType = tool != null ? tool.UnlockType : customization != null ? customization.UnlockType : null;
            if (currencyType != null && IsCurrency(currencyType))
            {
                // Tools pay back UnlockRequireAmount, and customizations pay back
                // UnlockCurrencyAmount.
                EarnCurrency(currencyType, tool != null ? tool.UnlockRequireAmount : customization.UnlockCurrencyAmount);
            }
            // The row is deleted from the database at once.
            UserRefundDao.Delete(userRefund);
            // The HUD flag stays raised while refunds remain.
            UserData.HasUserRefund = _userRefundList.Count > 0;
        }

        #endregion

        #region Texts

        /// One of "EN", "zhTW", "zhCN", "FR", "JP", "KR"; also kept in PlayerPrefs "language".
        public string CurrentLanguage { get; private set; }

        public void SetLanguage(string languageCode)
        {
            if (Array.IndexOf(Languages, languageCode) < 0)
            {
                // An unknown code throws, and the current language is left unchanged.
                throw new ArgumentException("Unknown language " + languageCode);
            }
            CurrentLanguage = languageCode;
            // This is saved so that the next Init starts in this language.
            PlayerPrefs.SetString("language", languageCode);
        }

        public string GetUIText(string uiTextName)
        {
            return Text(Get(_uiText, uiTextName), uiTextName);
        }

        public string GetOtherText(string otherTextType, int referenceId)
        {
            // The key used for the warning is the type and the id.
            return Text(Get(_otherText, (otherTextType, referenceId)), otherTextType + " " + referenceId);
        }

        public string GetRecipeText(string recipeTextType, int recipeId)
        {
            // The text is looked up by (recipe id, type), matching how the cache is indexed.
            return Text(Get(_recipeText, (recipeId, recipeTextType)), "Recipe" + recipeTextType + " " + recipeId);
        }

        public string GetTutorialText(string tutorialName)
        {
            return Text(Get(_tutorialText, tutorialName), "Tutorial " + tutorialName);
        }

        /// A missing row or an empty column reads as an empty string; a missing row is logged once.
        private string Text(LocalizedText text, string key)
        {
            if (text == null)
            {
                // HashSet.Add returns false for a key already seen, so each missing key is logged
                // once.
                if (_missingTexts.Add(key))
                {
                    Debug.LogWarning("No text for " + key);
                }
                return string.Empty;
            }
            // An empty column for the language reads as an empty string.
            return text.GetText(CurrentLanguage) ?? string.Empty;
        }

        #endregion

        #region Stats & cheats

        /// <summary>
        /// The cheat flags start false on every run and are not saved.
        /// </summary>
        public bool CheatBuyIAP { get; private set; }
        public bool CheatSkipVideo { get; private set; }
        public bool CheatForceShiny { get; private set; }
        public bool CheatShowHint { get; private set; }
        public int CheatTriggerEventId { get; private set; }

        /// Logs the event: the key is statsType filled with b and c, the value is a.
        public void TrackStats(string statsType, string a = "", string b = "", string c = "")
        {
            // statsType is a format string with b as {0} and c as {1}. For example, "buy_{0}_{1}"
            // with "gem", "100" and a of "x" logs "Stats buy_gem_100 x". A stray brace throws
            // FormatException.
            Debug.Log("Stats " + string.Format(statsType, b, c) + (string.IsNullOrEmpty(a) ? string.Empty : " " + a));
        }

        /// Tracks the key only the first time it is seen, remembered in user_first_open.
        public void TrackFirstOpenStats(string statsType)
        {
            // A key already recorded as opened returns here without being tracked again.
            var userFirstOpen = Get(_userFirstOpenDict, statsType);
            if (userFirstOpen != null && userFirstOpen.Opened)
            {
                return;
            }
            if (userFirstOpen == null)
            {
                userFirstOpen = new UserFirstOpen { StatsType = statsType };
                // A key that was never seen gets a new row.
                _userFirstOpenDict.Add(statsType, userFirstOpen);
            }
            userFirstOpen.Opened = true;
            UserFirstOpenDao.Save(userFirstOpen);
            // The key is logged with no values.
            TrackStats(statsType);
        }

        public void UpdateUsedCheat()
        {
            UserStats.UsedCheat = true;
            UserStatsDao.Save(UserStats);
        }

        public void ToggleCheatBuyIAP()
        {
            CheatBuyIAP = !CheatBuyIAP;
        }

        public void ToggleCheatSkipVideo()
        {
            CheatSkipVideo = !CheatSkipVideo;
        }

        public void ToggleCheatForceShiny()
        {
            CheatForceShiny = !CheatForceShiny;
        }

        public void ToggleCheatShowHint()
        {
            CheatShowHint = !CheatShowHint;
        }

        /// Moves to the next trigger event id, wrapping to the first.
        public void ToggleCheatTriggerEventId()
        {
            var ids = _triggerEventDict.Keys.OrderBy(x => x).ToList();
            if (ids.Count > 0)
            {
                // IndexOf gives −1 for an id not in the list, which wraps to the first id. For
                // example, ids 3, 5 and 9 move from 9 to 3.
                CheatTriggerEventId = ids[(ids.IndexOf(CheatTriggerEventId) + 1) % ids.Count];
            }
        }

        #endregion

        #region Facebook & mail

        /// <summary>
        /// This PlayerPrefs key holds the diner level of the last upload. GetInt gives 0 before the
        /// first upload.
        /// </summary>
        private const string FacebookSaveLevelKey = "facebook_save_diner_level";

        /// Uploads the committed save to the cloud-save backend; an upload clears NeedFacebookSave
        /// until the diner level rises past the saved one.
        public void DoFacebookSave()
        {
            // The commit comes first, so the file on disk holds the current state.
            CommitDatabase();
            // The level is captured before the upload, so the callback records the level that was
            // saved.
            int dinerLevel = UserData.DinerLevel;
            // The whole save file is read and uploaded.
            MelsatraBackend.CloudSaveService.Instance.Upload(System.IO.File.ReadAllBytes(ProjectRoot.SavePath), uploaded =>
            {
                if (uploaded)
                {
                    // A successful upload stores its level. A failed one changes nothing.
                    PlayerPrefs.SetInt(FacebookSaveLevelKey, dinerLevel);
                    UserData.NeedFacebookSave = false;
                }
            });
        }

        /// A save is due while the social account is connected and the cloud holds no save at the
        /// current diner level.
        private void AdvanceFacebookSave()
        {
            QUARENEXFacebookService facebookService;
            // This is false when the social service is not registered or not logged in. Otherwise
            // it is true while the saved level is below the diner level.
            UserData.NeedFacebookSave = Melsatra.SC.TryResolve(out facebookService) && facebookService != null
                && facebookService.IsLoggedIn && PlayerPrefs.GetInt(FacebookSaveLevelKey) < UserData.DinerLevel;
        }

        public void UpdateFacebookShared()
        {
            // This is saved at once.
            UserStats.FacebookShared = true;
            UserStatsDao.Save(UserStats);
        }
        public void UpdateFacebookButtonShown()
        {
            // This is saved at once.
            UserStats.FacebookButtonShown = true;
            UserStatsDao.Save(UserStats);
        }
        /// Sets the mail badge flag; notify raises the change even when the flag stays the same.
        public void UpdateHasServerMail(bool hasServerMail, bool notify)
        {
            UserData.HasServerMail = hasServerMail;
            if (notify)
            {
                // This lets the mail badge update even when the flag did not change.
                UserData.RaisePropertyChanged("HasServerMail");
            }
        }

        #endregion

        #region Commit

        /// Writes every user row in one transaction and stamps SignOutTime.
        public void CommitUnitOfWork()
        {
            // The stamp is set before saving, so it is written in the same transaction.
            UserData.SignOutTime = DateTime.UtcNow;
            var connection = IDataAccessObjectExtensionMethods.Connection;
            // All row saves share one transaction.
            connection.BeginTransaction();
            try
            {
                SaveAll();
                connection.Commit();
            }
            catch
            {
                // Any failure undoes every save in the transaction and is rethrown.
                connection.Rollback();
                throw;
            }
        }

        public void CommitDatabase()
        {
            // This does the same as CommitUnitOfWork.
            CommitUnitOfWork();
        }

        private void SaveAll()
        {
            // Each DAO updates a row or inserts it when it does not exist.
            UserDataDao.Save(UserData);
            UserStatsDao.Save(UserStats);
            UserStarterPackDao.Save(UserStarterPack);
            UserRecipeDict.Values.ToList().ForEach(UserRecipeDao.Save);
            UserCookSpotList.ForEach(UserCookSpotDao.Save);
            UserChefChallengeRecipeList.ForEach(UserChefChallengeRecipeDao.Save);
            UserIngredientList.ForEach(UserIngredientDao.Save);
            UserShopSlotList.ForEach(UserShopSlotDao.Save);
            UserShopGachaDict.Values.ToList().ForEach(UserShopGachaDao.Save);
            UserBuffList.ForEach(UserBuffDao.Save);
            UserToolDict.Values.ToList().ForEach(UserToolDao.Save);
            UserToolSpotList.ForEach(UserToolSpotDao.Save);
            UserPlayerSkillDict.Values.ToList().ForEach(UserPlayerSkillDao.Save);
            UserCustomizationDict.Values.ToList().ForEach(UserCustomizationDao.Save);
            _userCustomizationSpotDict.Values.ToList().ForEach(UserCustomizationSpotDao.Save);
            UserAchievementList.ForEach(UserAchievementDao.Save);
            UserTutorialDict.Values.ToList().ForEach(UserTutorialDao.Save);
            _userStoreProductDict.Values.ToList().ForEach(UserStoreProductDao.Save);
            _userTagDict.Values.ToList().ForEach(UserTagDao.Save);
            _userTriggerEventDict.Values.ToList().ForEach(UserTriggerEventDao.Save);
            _userFirstOpenDict.Values.ToList().ForEach(UserFirstOpenDao.Save);
            // Saving refunds again writes the same rows.
            _userRefundList.ForEach(UserRefundDao.Save);
        }

        #endregion

        #region Tick

        /// Called once a second of game time.
        public void UpdateSecond()
        {
            // Each call advances every countdown by one second.
            AdvanceTime(1);
        }

        /// Advances game time by whole seconds; countdowns subtract seconds here (Init catches up with one call).
        private void AdvanceTime(int seconds)
        {
            // GameTime counts every second advanced, including catch-up.
            UserData.GameTime += seconds;
            AdvanceShop(seconds);
            // This also runs the buffs down.
            AdvanceShopGacha(seconds);
            AdvanceCookSpots(seconds);
            AdvanceNpc(seconds);
            AdvanceChefChallenge(seconds);
            AdvanceStarterPack(seconds);
            // The save flag needs no seconds, because it is recomputed on every tick.
            AdvanceFacebookSave();
        }

        #endregion
    }
}

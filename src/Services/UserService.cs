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
    public class UserService
    {
        private static readonly string[] Languages = { "EN", "zhTW", "zhCN", "FR", "JP", "KR", "RU" };
        private const int MaxCatchUpSeconds = 7 * 24 * 3600;

        #region Config caches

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
        private Dictionary<int, List<Reward>> _rewardDict;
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
        private Dictionary<string, string[]> _uiText;
        private Dictionary<(string, int), string[]> _otherText;
        private Dictionary<(int, string), string[]> _recipeText;
        private Dictionary<string, string[]> _tutorialText;
        private Dictionary<string, int> _tutorialNpc;
        private readonly HashSet<string> _missingTexts = new HashSet<string>();

        #endregion

        #region User rows

        private Dictionary<int, UserCookSpot> _userCookSpotDict;
        private Dictionary<int, UserChefChallengeRecipe> _userChefChallengeRecipeDict;
        private Dictionary<int, UserIngredient> _userIngredientDict;
        private Dictionary<int, UserShopSlot> _userShopSlotDict;
        private Dictionary<int, UserBuff> _userBuffDict;
        private Dictionary<string, UserToolSpot> _userToolSpotDict;
        private Dictionary<string, UserCustomizationSpot> _userCustomizationSpotDict;
        private Dictionary<string, UserAchievement> _userAchievementDict;
        private Dictionary<int, UserStoreProduct> _userStoreProductDict;
        private Dictionary<int, UserTag> _userTagDict;
        private Dictionary<int, UserTriggerEvent> _userTriggerEventDict;
        private Dictionary<string, UserFirstOpen> _userFirstOpenDict;
        private List<UserRefund> _userRefundList;

        #endregion

        public UserService()
        {
        }

        #region Init

        public void Init()
        {
            LoadConfig();
            LoadUserRows();
            CreateUserRows();
            LinkUserRows();
            UserData.PropertyChanged += OnUserDataPropertyChanged;
            string language = PlayerPrefs.HasKey("language") ? PlayerPrefs.GetString("language") : SystemLanguageCode();
            CurrentLanguage = Array.IndexOf(Languages, language) >= 0 ? language : "EN";
            var triggerEventIds = _triggerEventDict.Keys.OrderBy(x => x).ToList();
            CheatTriggerEventId = triggerEventIds.Count > 0 ? triggerEventIds[0] : 0;
            double elapsed = (DateTime.UtcNow - UserData.SignOutTime).TotalSeconds;
            if (elapsed >= 1)
            {
                AdvanceTime((int)Math.Min(elapsed, MaxCatchUpSeconds));
            }
            CommitDatabase();
        }

        private void LoadConfig()
        {
            _generalConfig = new Dictionary<string, float>();
            foreach (var config in GeneralConfigDao.GetAll())
            {
                _generalConfig.TryAdd(config.Key, config.Value);
            }
            AchievementList = AchievementDao.GetAll().ToList();
            _buffDict = Index(BuffDao.GetAll(), x => x.BuffId);
            _chefChallengeRecipeList = ChefChallengeRecipeDao.GetAll().ToList();
            _cookSpotDict = Index(CookSpotDao.GetAll(), x => x.Spot);
            _customizationDict = Index(CustomizationDao.GetAll(), x => x.CustomizationId);
            _dinerLevelDict = Index(DinerLevelDao.GetAll(), x => x.Level);
            _foodQuizConfigList = FoodQuizConfigDao.GetAll().ToList();
            _ingredientDict = Index(IngredientDao.GetAll(), x => x.IngredientId);
            _ingredientGroupConfigList = IngredientGroupConfigDao.GetAll().OrderBy(x => x.IngredientGroupConfigId).ToList();
            _inventoryLevelDict = Index(InventoryLevelDao.GetAll(), x => x.Level);
            _magicPowderEffectList = MagicPowderEffectDao.GetAll().ToList();
            _npcDict = Index(NpcDao.GetAll(), x => x.NpcId);
            _playerSkillDict = Index(PlayerSkillDao.GetAll(), x => x.PlayerSkillId);
            _playerSkillLevelList = PlayerSkillLevelDao.GetAll().ToList();
            RecipeDict = Index(RecipeDao.GetAll(), x => x.RecipeId);
            _recipeRatingDict = Index(RecipeRatingDao.GetAll(), x => x.Rating);
            _rewardDict = RewardDao.GetAll().GroupBy(x => x.RewardGroup).ToDictionary(g => g.Key, g => g.OrderBy(x => x.RewardId).ToList());
            _rushGemList = RushGemConfigDao.GetAll().ToList();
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
            _uiText = Index(UITextDao.GetAll(), x => x.UITextName, x => Texts(x.TextEN, x.TextZHTW, x.TextZHCN, x.TextFR, x.TextJP, x.TextKR, x.TextRU));
            _otherText = Index(OtherTextDao.GetAll(), x => (x.OtherTextType, x.ReferenceId), x => Texts(x.TextEN, x.TextZHTW, x.TextZHCN, x.TextFR, x.TextJP, x.TextKR, x.TextRU));
            _recipeText = Index(RecipeTextDao.GetAll(), x => (x.RecipeId, x.RecipeTextType), x => Texts(x.TextEN, x.TextZHTW, x.TextZHCN, x.TextFR, x.TextJP, x.TextKR, x.TextRU));
            var tutorialTexts = TutorialTextDao.GetAll().OrderBy(x => x.TutorialTextId).ToList();
            _tutorialText = Index(tutorialTexts, x => x.TutorialName, x => Texts(x.TextEN, x.TextZHTW, x.TextZHCN, x.TextFR, x.TextJP, x.TextKR, x.TextRU));
            _tutorialNpc = Index(tutorialTexts, x => x.TutorialName, x => x.NpcId);
        }

        private void LoadUserRows()
        {
            UserData = UserDataDao.GetAll().FirstOrDefault() ?? new UserData();
            UserStats = UserStatsDao.GetAll().FirstOrDefault() ?? new UserStats();
            UserStarterPack = UserStarterPackDao.GetAll().FirstOrDefault();
            UserRecipeDict = Index(UserRecipeDao.GetAll(), x => x.RecipeId);
            _userCookSpotDict = Index(UserCookSpotDao.GetAll(), x => x.Spot);
            _userChefChallengeRecipeDict = Index(UserChefChallengeRecipeDao.GetAll(), x => x.Slot);
            _userIngredientDict = Index(UserIngredientDao.GetAll(), x => x.IngredientId);
            _userShopSlotDict = Index(UserShopSlotDao.GetAll(), x => x.Slot);
            UserShopGachaDict = Index(UserShopGachaDao.GetAll(), x => x.ShopGachaId);
            _userBuffDict = Index(UserBuffDao.GetAll(), x => x.BuffId);
            UserToolDict = Index(UserToolDao.GetAll(), x => x.ToolId);
            _userToolSpotDict = Index(UserToolSpotDao.GetAll().OrderBy(x => x.UserToolSpotId), x => x.ToolType);
            UserPlayerSkillDict = Index(UserPlayerSkillDao.GetAll(), x => x.PlayerSkillId);
            UserCustomizationDict = Index(UserCustomizationDao.GetAll(), x => x.CustomizationId);
            _userCustomizationSpotDict = Index(UserCustomizationSpotDao.GetAll().OrderBy(x => x.UserCustomizationSpotId), x => x.CustomizationType);
            _userAchievementDict = Index(UserAchievementDao.GetAll().OrderBy(x => x.AchievementId), x => x.AchievementType);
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
            if (!UserData.Inited)
            {
                UserData.DinerLevel = _dinerLevelDict.Keys.DefaultIfEmpty(1).Min();
                UserData.InventoryLevel = _inventoryLevelDict.Keys.DefaultIfEmpty(1).Min();
                UserData.UserCoin = (int)GetGeneralConfig("InitCoin");
                UserData.UserGem = (int)GetGeneralConfig("InitGem");
                UserData.UserCash = (int)GetGeneralConfig("InitCash");
                UserData.UserMagicPowder = (int)GetGeneralConfig("InitMagicPowder");
                UserData.LaunchTime = UserData.SignOutTime = DateTime.UtcNow;
                UserData.Inited = true;
            }
            int level = UserData.DinerLevel;
            if (UserStarterPack == null)
            {
                var first = _starterPackConfigDict.Keys.OrderBy(x => x).ToList();
                UserStarterPack = new UserStarterPack { StarterPackConfigId = first.Count > 0 ? first[0] : 0, ActionType = "None" };
            }
            Fill(UserRecipeDict, RecipeDict.Keys, id => new UserRecipe { RecipeId = id });
            Fill(_userCookSpotDict, _cookSpotDict.Keys, spot => new UserCookSpot { Spot = spot, ActionType = "None" });
            Fill(_userChefChallengeRecipeDict, _chefChallengeRecipeList.Select(x => x.Slot).Distinct(), slot => new UserChefChallengeRecipe { Slot = slot });
            Fill(_userIngredientDict, _ingredientDict.Keys, id => new UserIngredient { IngredientId = id, Quantity = _ingredientDict[id].InitQuantity });
            Fill(_userShopSlotDict, _shopSlotDict.Keys, slot => new UserShopSlot { Slot = slot, IsUnlocked = _shopSlotDict[slot].UnlockDinerLevel <= level });
            Fill(_userBuffDict, _buffDict.Keys, id => new UserBuff { BuffId = id });
            Fill(UserToolDict, _toolDict.Keys, id => new UserTool
            {
                ToolId = id,
                Level = 1,
                IsUnlocked = !IsCurrency(_toolDict[id].UnlockType),
                IsNew = _toolDict[id].UnlockDinerLevel > level
            });
            var toolTypes = _toolDict.Values.OrderBy(x => x.UnlockDinerLevel).ThenBy(x => x.Order).Select(x => x.ToolType).Distinct();
            Fill(_userToolSpotDict, toolTypes, type => new UserToolSpot
            {
                ToolType = type,
                ToolId = UserToolDict.Values.Where(x => x.IsUnlocked).Select(x => Get(_toolDict, x.ToolId)).Where(x => x != null && x.ToolType == type)
                    .OrderBy(x => x.Rarity).ThenBy(x => x.Order).Select(x => x.ToolId).FirstOrDefault()
            });
            Fill(UserPlayerSkillDict, _playerSkillDict.Keys, id => new UserPlayerSkill { PlayerSkillId = id, IsNew = _playerSkillDict[id].UnlockDinerLevel > level });
            Fill(UserCustomizationDict, _customizationDict.Keys, id => new UserCustomization
            {
                CustomizationId = id,
                IsUnlocked = _customizationDict[id].Default,
                IsNew = _customizationDict[id].UnlockDinerLevel > level
            });
            var customizationTypes = _customizationDict.Values.OrderBy(x => x.Order).Select(x => x.CustomizationType).Distinct();
            Fill(_userCustomizationSpotDict, customizationTypes, type => new UserCustomizationSpot
            {
                CustomizationType = type,
                CustomizationId = _customizationDict.Values.Where(x => x.CustomizationType == type && x.Default)
                    .OrderBy(x => x.Order).Select(x => x.CustomizationId).FirstOrDefault()
            });
            Fill(_userAchievementDict, AchievementList.OrderBy(x => x.Order).Select(x => x.AchievementType).Distinct(), type => new UserAchievement { AchievementType = type });
            Fill(UserShopGachaDict, _shopGachaDict.Keys, id => new UserShopGacha { ShopGachaId = id, Energy = NormalGachaEnergy() });
            Fill(_userTagDict, TagDict.Keys, id => new UserTag { TagId = id });
            Fill(_userTriggerEventDict, _triggerEventDict.Keys, id => new UserTriggerEvent { TriggerEventId = id });
            Fill(UserTutorialDict, _tutorialText.Keys, name => new UserTutorial { TutorialName = name, ActionType = "None" });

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
                userCookSpot.CookSpot = Get(_cookSpotDict, userCookSpot.Spot);
                userCookSpot.Tool = GetTool(userCookSpot.ToolId);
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
                userShopSlot.ShopBuyConfig = Get(_shopBuyConfigDict, userShopSlot.ShopBuyConfigId);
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
            var starterPackConfig = Get(_starterPackConfigDict, UserStarterPack.StarterPackConfigId);
            UserStarterPack.StoreProduct = starterPackConfig == null ? null : StoreProductList.FirstOrDefault(x => x.StoreProductId == starterPackConfig.StoreProductId);
            UserData.CurrentNpc = GetNpc(UserData.CurrentNpcId);
            UserData.HasUserRefund = _userRefundList.Count > 0;
            RefreshLevels();
        }

        private void LinkUserRecipe(UserRecipe userRecipe)
        {
            var recipe = Get(RecipeDict, userRecipe.RecipeId);
            userRecipe.Recipe = recipe;
            userRecipe.CurrentRecipeRating = GetRecipeRating(userRecipe.Rating);
            userRecipe.NextRecipeRating = GetRecipeRating(userRecipe.Rating + 1);
            if (recipe == null)
            {
                return;
            }
            userRecipe.TagList = _tagGroupConfigList.Where(x => x.TagGroup == recipe.TagGroup).Select(x => GetTag(x.TagId)).Where(x => x != null).ToList();
            var ingredients = _ingredientGroupConfigList.Where(x => x.IngredientGroup == recipe.IngredientGroup).ToList();
            userRecipe.Ingredient1 = ingredients.ElementAtOrDefault(0);
            userRecipe.Ingredient2 = ingredients.ElementAtOrDefault(1);
        }

        private void LinkUserPlayerSkill(UserPlayerSkill userPlayerSkill)
        {
            userPlayerSkill.PlayerSkill = Get(_playerSkillDict, userPlayerSkill.PlayerSkillId);
            userPlayerSkill.CurrentPlayerSkillLevel = _playerSkillLevelList.FirstOrDefault(x => x.PlayerSkillId == userPlayerSkill.PlayerSkillId && x.Level == userPlayerSkill.Level);
            userPlayerSkill.NextPlayerSkillLevel = _playerSkillLevelList.FirstOrDefault(x => x.PlayerSkillId == userPlayerSkill.PlayerSkillId && x.Level == userPlayerSkill.Level + 1);
        }

        /// The achievement row shown is the next level's, or the top one once every level is collected.
        private void LinkUserAchievement(UserAchievement userAchievement)
        {
            var steps = AchievementList.Where(x => x.AchievementType == userAchievement.AchievementType).OrderBy(x => x.Level).ToList();
            userAchievement.Achievement = steps.FirstOrDefault(x => x.Level == userAchievement.Level + 1) ?? steps.LastOrDefault();
        }

        /// Keeps the rows that depend on the diner or inventory level current.
        private void RefreshLevels()
        {
            UserData.NextDinerLevel = Get(_dinerLevelDict, UserData.DinerLevel + 1);
            UserData.CurrentInventoryLevel = Get(_inventoryLevelDict, UserData.InventoryLevel);
            UserData.NextInventoryLevel = Get(_inventoryLevelDict, UserData.InventoryLevel + 1);
            foreach (var userShopGacha in UserShopGachaDict.Values)
            {
                userShopGacha.MaxEnergy = NormalGachaEnergy();
            }
            var next = UserData.NextDinerLevel;
            foreach (var userChefChallengeRecipe in UserChefChallengeRecipeList)
            {
                userChefChallengeRecipe.ChefChallengeRecipe = next == null ? null :
                    _chefChallengeRecipeList.FirstOrDefault(x => x.DinerLevel == next.Level && x.Slot == userChefChallengeRecipe.Slot);
            }
        }

        private void OnUserDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DinerLevel" || e.PropertyName == "InventoryLevel")
            {
                RefreshLevels();
            }
        }

        private int NormalGachaEnergy()
        {
            var dinerLevel = Get(_dinerLevelDict, UserData.DinerLevel);
            return dinerLevel == null ? 0 : dinerLevel.NormalGachaEnergy;
        }

        private static string SystemLanguageCode()
        {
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
            return Index(rows, key, x => x);
        }

        /// First row wins when keys repeat.
        private static Dictionary<TKey, TValue> Index<TKey, T, TValue>(IEnumerable<T> rows, Func<T, TKey> key, Func<T, TValue> value)
        {
            var dict = new Dictionary<TKey, TValue>();
            foreach (var row in rows)
            {
                if (!dict.ContainsKey(key(row)))
                {
                    dict.Add(key(row), value(row));
                }
            }
            return dict;
        }

        private static void Fill<TKey, T>(Dictionary<TKey, T> dict, IEnumerable<TKey> keys, Func<TKey, T> create)
        {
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
            return dict.TryGetValue(key, out value) ? value : null;
        }

        #endregion

        #region Currencies & rewards

        private static bool IsCurrency(string type)
        {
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
                default: throw new ArgumentException("Unknown currency " + currencyType);
            }
        }

        private void AddCurrency(string currencyType, int amount)
        {
            switch (currencyType)
            {
                case "Coin": UserData.UserCoin += amount; break;
                case "Gem": UserData.UserGem += amount; break;
                case "Cash": UserData.UserCash += amount; break;
                case "MagicPowder": UserData.UserMagicPowder += amount; break;
                default: throw new ArgumentException("Unknown currency " + currencyType);
            }
            UserDataDao.Save(UserData);
        }

        public bool CanSpendCurrency(string currencyType, int amount)
        {
            return GetCurrency(currencyType) >= amount;
        }

        public void SpendCurrency(string currencyType, int amount)
        {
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
            return _rewardDict.TryGetValue(rewardGroup, out rewards) ? rewards.ToList() : new List<Reward>();
        }

        /// Grants every reward of the group; a tool or customization already owned becomes a refund when refundOwned.
        public void EarnRewardGroup(int rewardGroup, bool refundOwned = true)
        {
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
                        var userTool = UserToolDict[reward.RewardReferenceId];
                        if (!userTool.IsUnlocked)
                        {
                            UnlockUserTool(userTool, true);
                        }
                        else if (refundOwned)
                        {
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
                    default:
                        throw new NotImplementedException("Reward type " + reward.RewardType);
                }
            }
        }

        #endregion

        #region User data

        public UserData UserData { get; private set; }

        public UserStats UserStats { get; private set; }

        public void UpdatePlayer(string name, string gender)
        {
            UserData.Name = name;
            UserData.Gender = gender;
            UserDataDao.Save(UserData);
        }

        public float GetGeneralConfig(string key)
        {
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
            return UserRecipeDict[recipeId];
        }

        /// Null past the top rating.
        public RecipeRating GetRecipeRating(int rating)
        {
            return Get(_recipeRatingDict, rating);
        }

        public Tag GetTag(int tagId)
        {
            return Get(TagDict, tagId);
        }

        public int GetRecipeServeCoin(int recipeId, bool isShiny = false) => throw new NotImplementedException();
        public void ServeUserRecipe(UserRecipe userRecipe, bool isShiny) => throw new NotImplementedException();
        public void ReadUserRecipe(UserRecipe userRecipe) => throw new NotImplementedException();
        public void ShowHintUserRecipe(UserRecipe userRecipe) => throw new NotImplementedException();
        public List<GachaRecipeData> CollectUserCookSpot(UserCookSpot userCookSpot) => throw new NotImplementedException();
        public void RushUserCookSpot(UserCookSpot userCookSpot) => throw new NotImplementedException();
        public void StartUserCookSpot(UserCookSpot userCookSpot, UserToolSpot userToolSpot, Ingredient ingredient1, Ingredient ingredient2, bool withMagicPowder) => throw new NotImplementedException();

        #endregion

        #region Ingredients & shop

        public List<UserIngredient> UserIngredientList { get; private set; }

        public List<UserShopSlot> UserShopSlotList { get; private set; }

        public UserIngredient GetUserIngredient(int ingredientId)
        {
            return _userIngredientDict[ingredientId];
        }

        public Ingredient GetIngredient(int ingredientId)
        {
            return Get(_ingredientDict, ingredientId);
        }

        public Ingredient GetIngredient(string ingredientType, int rarity)
        {
            return _ingredientDict.Values.FirstOrDefault(x => x.IngredientType == ingredientType && x.Rarity == rarity);
        }

        public void EarnIngredient(int ingredientId, int quantity)
        {
            var userIngredient = _userIngredientDict[ingredientId];
            userIngredient.Quantity += quantity;
            UserIngredientDao.Save(userIngredient);
        }

        public UserShopSlot GetUserShopSlot(int slot)
        {
            return Get(_userShopSlotDict, slot);
        }

        public int GetTotalIngredientQuantity() => throw new NotImplementedException();
        public bool CanEarnIngredient() => throw new NotImplementedException();
        public void DiscoverIngredient(int ingredientId) => throw new NotImplementedException();
        public void UpgradeInventory() => throw new NotImplementedException();
        public void BuyIngredient(UserShopSlot userShopSlot) => throw new NotImplementedException();
        public int GetShopBuyRefreshTime() => throw new NotImplementedException();
        public void RefreshShop() => throw new NotImplementedException();
        public void ResetShowShopRefreshed() => throw new NotImplementedException();

        #endregion

        #region Tools

        public Dictionary<int, UserTool> UserToolDict { get; private set; }

        public List<UserToolSpot> UserToolSpotList { get; private set; }

        public UserToolSpot GetUserToolSpot(string toolType)
        {
            return Get(_userToolSpotDict, toolType);
        }

        public Tool GetTool(int toolId)
        {
            return Get(_toolDict, toolId);
        }

        public Tool GetTool(string toolType, int rarity)
        {
            return _toolDict.Values.FirstOrDefault(x => x.ToolType == toolType && x.Rarity == rarity);
        }

        /// Free when free is true; otherwise spends the tool's unlock price.
        public void UnlockUserTool(UserTool userTool, bool free)
        {
            if (!free)
            {
                SpendCurrency(userTool.Tool.UnlockType, userTool.Tool.UnlockRequireAmount);
            }
            userTool.IsUnlocked = true;
            UserToolDao.Save(userTool);
        }

        public Tool GetTool(string toolType) => throw new NotImplementedException();
        public void AssignUserTool(UserTool userTool) => throw new NotImplementedException();
        public void ReadUserTool(UserTool userTool) => throw new NotImplementedException();
        public bool HasNewTool(string toolType = null)
        {
            return UserToolDict.Values.Any(x => x.IsNew && x.Tool.UnlockDinerLevel <= UserData.DinerLevel
                && (toolType == null || x.Tool.ToolType == toolType));
        }
        public int GetUserToolGachaTime(UserTool userTool) => throw new NotImplementedException();

        #endregion

        #region Player skills

        public Dictionary<int, UserPlayerSkill> UserPlayerSkillDict { get; private set; }

        public void UpgradePlayerSkill(UserPlayerSkill userPlayerSkill) => throw new NotImplementedException();
        public bool HasNewPlayerSkill()
        {
            return UserPlayerSkillDict.Values.Any(x => x.IsNew && x.PlayerSkill.UnlockDinerLevel <= UserData.DinerLevel);
        }

        #endregion

        #region Customization

        public Dictionary<int, UserCustomization> UserCustomizationDict { get; private set; }

        public Customization GetCustomization(int customizationId)
        {
            return Get(_customizationDict, customizationId);
        }

        public UserCustomization GetUserCustomization(int customizationId)
        {
            return UserCustomizationDict[customizationId];
        }

        public UserCustomizationSpot GetUserCustomizationSpot(string customizationType)
        {
            return _userCustomizationSpotDict[customizationType];
        }

        public void AssignUserCustomization(UserCustomization userCustomization)
        {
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
                SpendCurrency(userCustomization.Customization.UnlockType, userCustomization.Customization.UnlockCurrencyAmount);
            }
            userCustomization.IsUnlocked = true;
            UserCustomizationDao.Save(userCustomization);
        }

        public void ReadUserCustomization(UserCustomization userCustomization) => throw new NotImplementedException();
        /// An empty type asks about every type.
        public bool HasNewCustomization(string customizationType)
        {
            return UserCustomizationDict.Values.Any(x => x.IsNew && x.Customization.UnlockDinerLevel <= UserData.DinerLevel
                && (string.IsNullOrEmpty(customizationType) || x.Customization.CustomizationType == customizationType));
        }

        public bool HasUnlockedPet()
        {
            return UserCustomizationDict.Values.Any(x => x.IsUnlocked && x.Customization.CustomizationType == "KitchenPet");
        }

        #endregion

        #region Achievements

        public List<Achievement> AchievementList { get; private set; }

        public List<UserAchievement> UserAchievementList { get; private set; }

        public bool CanCollectUserAchievementReward(UserAchievement userAchievement) => throw new NotImplementedException();
        public void CollectUserAchievementReward(UserAchievement userAchievement) => throw new NotImplementedException();
        public void UpdateAchievementAmount(string achievementType, int amount) => throw new NotImplementedException();

        #endregion

        #region Tutorials

        /// Keyed by tutorial name, in row order.
        public Dictionary<string, UserTutorial> UserTutorialDict { get; private set; }

        public UserTutorial GetUserTutorial(string tutorialName)
        {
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
            if (userTutorial == null || userTutorial.ActionType != "None")
            {
                return false;
            }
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
            if (userTutorial == null || userTutorial.ActionType == "Finished")
            {
                return;
            }
            userTutorial.ActionType = "Finished";
            UserTutorialDao.Save(userTutorial);
            foreach (var next in UserTutorialDict.Values.Where(x => x.RequireTutorialName == tutorialName).ToList())
            {
                CheckStartTutorial(next.TutorialName);
            }
        }

        public bool HasTutorialActivated()
        {
            return UserTutorialDict.Values.Any(x => x.ActionType == "Started");
        }

        public int GetTutorialNpc(string tutorialName)
        {
            int npcId;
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
            return _triggerEventSceneList.Where(x => x.TriggerEventId == triggerEventId).ToList();
        }

        /// True when a next diner level exists and every slot challenged for it is completed.
        public bool CanCompleteChefChallenge()
        {
            var challenged = UserChefChallengeRecipeList.Where(x => x.ChefChallengeRecipe != null).ToList();
            return UserData.NextDinerLevel != null && challenged.Count > 0 && challenged.All(x => x.Completed);
        }

        public Npc GetRandomNpc() => throw new NotImplementedException();
        public void ForceUpdateCurrentNpc(int npcId) => throw new NotImplementedException();
        public TriggerEvent GetRandomTriggerEvent(string triggerEventType, int npcId) => throw new NotImplementedException();
        public bool CanTriggerEvent(TriggerEvent triggerEvent) => throw new NotImplementedException();
        public float GetTriggerEventOptionOutputAmount(TriggerEventOption triggerEventOption) => throw new NotImplementedException();
        public void ApplyTriggerEventOption(TriggerEventOption triggerEventOption, int referenceId) => throw new NotImplementedException();
        public bool CanStartFoodQuiz() => throw new NotImplementedException();
        public void CompleteChefChallenge() => throw new NotImplementedException();
        public void UpdateChefChallengeBubbleShown() => throw new NotImplementedException();
        public void DinerLevelUp() => throw new NotImplementedException();

        #endregion

        #region Shop gacha & buffs

        public Dictionary<int, UserShopGacha> UserShopGachaDict { get; private set; }

        public List<UserBuff> UserBuffList { get; private set; }

        public UserShopGacha GetUserShopGacha(int shopGachaId)
        {
            return UserShopGachaDict[shopGachaId];
        }

        public UserBuff GetUserBuff(int buffId)
        {
            return _userBuffDict[buffId];
        }

        public List<GachaItemInfo> GetGachaIngredientList(int shopGachaId, ref int shopGachaConfigId) => throw new NotImplementedException();
        public ShopGachaBonus GetShopGachaBonus(int shopGachaId) => throw new NotImplementedException();
        public int GetShopGachaStep(UserShopGacha userShopGacha) => throw new NotImplementedException();
        public void UseShopGachaEnergy(UserShopGacha userShopGacha) => throw new NotImplementedException();
        public void ResetShopGachaEnergy(UserShopGacha userShopGacha) => throw new NotImplementedException();
        public int GetShopGachaRefillGem(int shopGachaId) => throw new NotImplementedException();
        public bool HasDoubleShopGachaBonus() => throw new NotImplementedException();
        public void ResetVideoRetryRecoverTime() => throw new NotImplementedException();

        #endregion

        #region Store & starter pack & refunds

        public List<StoreProduct> StoreProductList { get; private set; }

        public UserStarterPack UserStarterPack { get; private set; }

        public StoreProduct GetStoreProductBySku(string sku)
        {
            return StoreProductList.FirstOrDefault(x => x.Sku == sku);
        }

        public IEnumerable<UserRefund> GetUserRefundList()
        {
            return _userRefundList.ToList();
        }

        private void AddUserRefund(string refundType, int referenceId)
        {
            var userRefund = new UserRefund { RefundType = refundType, RefundReferenceId = referenceId };
            UserRefundDao.Save(userRefund);
            _userRefundList.Add(userRefund);
            UserData.HasUserRefund = true;
        }

        public List<StoreProduct> GetNotEnoughGemStoreProductList(string currencyType, int amount) => throw new NotImplementedException();
        public void UpdatePurchaseCount(int storeProductId) => throw new NotImplementedException();
        public void ReadUserStarterPack() => throw new NotImplementedException();
        public void PurchaseUserStarterPack(StoreProduct storeProduct) => throw new NotImplementedException();
        public void TimeoutUserStarterPack(bool accepted) => throw new NotImplementedException();
        public void ApplyUserRefund(UserRefund userRefund) => throw new NotImplementedException();

        #endregion

        #region Texts

        /// One of "EN", "zhTW", "zhCN", "FR", "JP", "KR"; also kept in PlayerPrefs "language".
        public string CurrentLanguage { get; private set; }

        public void SetLanguage(string languageCode)
        {
            if (Array.IndexOf(Languages, languageCode) < 0)
            {
                throw new ArgumentException("Unknown language " + languageCode);
            }
            CurrentLanguage = languageCode;
            PlayerPrefs.SetString("language", languageCode);
        }

        public string GetUIText(string uiTextName)
        {
            return Text(Get(_uiText, uiTextName), uiTextName);
        }

        public string GetOtherText(string otherTextType, int referenceId)
        {
            return Text(Get(_otherText, (otherTextType, referenceId)), otherTextType + " " + referenceId);
        }

        public string GetRecipeText(string recipeTextType, int recipeId)
        {
            return Text(Get(_recipeText, (recipeId, recipeTextType)), "Recipe" + recipeTextType + " " + recipeId);
        }

        public string GetTutorialText(string tutorialName)
        {
            return Text(Get(_tutorialText, tutorialName), "Tutorial " + tutorialName);
        }

        private static string[] Texts(params string[] texts)
        {
            return texts;
        }

        /// A missing row or an empty column reads as an empty string; a missing row is logged once.
        private string Text(string[] texts, string key)
        {
            if (texts == null)
            {
                if (_missingTexts.Add(key))
                {
                    Debug.LogWarning("No text for " + key);
                }
                return string.Empty;
            }
            return texts[Array.IndexOf(Languages, CurrentLanguage)] ?? string.Empty;
        }

        #endregion

        #region Stats & cheats

        public bool CheatBuyIAP { get; private set; }
        public bool CheatSkipVideo { get; private set; }
        public bool CheatForceShiny { get; private set; }
        public bool CheatShowHint { get; private set; }
        public int CheatTriggerEventId { get; private set; }

        /// Logs the event: the key is statsType filled with b and c, the value is a.
        public void TrackStats(string statsType, string a = "", string b = "", string c = "")
        {
            Debug.Log("Stats " + string.Format(statsType, b, c) + (string.IsNullOrEmpty(a) ? string.Empty : " " + a));
        }

        /// Tracks the key only the first time it is seen, remembered in user_first_open.
        public void TrackFirstOpenStats(string statsType)
        {
            var userFirstOpen = Get(_userFirstOpenDict, statsType);
            if (userFirstOpen != null && userFirstOpen.Opened)
            {
                return;
            }
            if (userFirstOpen == null)
            {
                userFirstOpen = new UserFirstOpen { StatsType = statsType };
                _userFirstOpenDict.Add(statsType, userFirstOpen);
            }
            userFirstOpen.Opened = true;
            UserFirstOpenDao.Save(userFirstOpen);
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
                CheatTriggerEventId = ids[(ids.IndexOf(CheatTriggerEventId) + 1) % ids.Count];
            }
        }

        #endregion

        #region Facebook & mail

        public void DoFacebookSave() => throw new NotImplementedException();
        public void UpdateFacebookShared() => throw new NotImplementedException();
        public void UpdateFacebookButtonShown()
        {
            UserStats.FacebookButtonShown = true;
            UserStatsDao.Save(UserStats);
        }
        public void UpdateHasServerMail(bool hasServerMail, bool notify) => throw new NotImplementedException();

        #endregion

        #region Commit

        /// Writes every user row in one transaction and stamps SignOutTime.
        public void CommitUnitOfWork()
        {
            UserData.SignOutTime = DateTime.UtcNow;
            var connection = IDataAccessObjectExtensionMethods.Connection;
            connection.BeginTransaction();
            try
            {
                SaveAll();
                connection.Commit();
            }
            catch
            {
                connection.Rollback();
                throw;
            }
        }

        public void CommitDatabase()
        {
            CommitUnitOfWork();
        }

        private void SaveAll()
        {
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
            _userRefundList.ForEach(UserRefundDao.Save);
        }

        #endregion

        #region Tick

        /// Called once a second of game time.
        public void UpdateSecond()
        {
            AdvanceTime(1);
        }

        /// Advances game time by whole seconds; countdowns subtract seconds here (Init catches up with one call).
        private void AdvanceTime(int seconds)
        {
            UserData.GameTime += seconds;
        }

        #endregion
    }
}

/*
 * Builds the game's scene, doing what the Unity scene file and prefabs did. Under an inactive root
 * it places the cameras, the event system, the world SpawnPool and the "ProjectRoot" object, whose
 * inspector placeholders bring the ViewManager with every view, the WorldPoolManager and the
 * UpdateManager. It then sets what no placeholder can guess: the prefab fields (a prefab carrying
 * the element view each list expects), the lists the views index, the few objects that sit
 * inside another, the tutorial prefabs in Resources and the views that start hidden. Activating the root and stepping one frame starts the
 * game (ProjectRoot.Start).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Melsatra;
using Melsatra.Data;
using PathologicalGames;
using QUARENEX.Managers;
using QUARENEX.Views;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace QUARENEX.Host
{
    /// <summary>
    /// Builds the whole scene from code and records the data folder and cheat flag so Commands can
    /// rebuild it the same way. Build first tears down the engine, the database connection and SC.
    /// It then assembles every object under an inactive root so that no component starts before its
    /// fields are filled. Each object passes through Complete, which reflects over the public
    /// fields of the game's own components and uses the lookup tables to make prefabs, fill lists,
    /// reparent nested parts and hide containers. Prefabs hang under a deactivated "Prefabs" child.
    /// AllObjects and Descendants supply the depth-first walk that Commands also uses to find
    /// components.
    /// </summary>
    public static class Scene
    {
        /// The element view each prefab field's instances carry, by "OwnerType.Field".
        private static readonly Dictionary<string, Type> PrefabViews = new Dictionary<string, Type>
        {
            { "AchievementPanelView.ElementPrefab", typeof(AchievementElementView) },
            { "BoosterPanelView.ElementPrefab", typeof(BoosterElementView) },
            { "ChefChallengePanelView.ElementPrefab", typeof(ChefChallengeElementView) },
            { "ChefChallengePanelView.RewardElementPrefab", typeof(RewardElementView) },
            { "DecorationPanelView.ElementPrefab", typeof(DecorationElementView) },
            { "DinerLevelUpPanelView.ElementPrefab", typeof(DinerLevelUpElementView) },
            { "EarnPanelView.ElementPrefab", typeof(RewardElementView) },
            { "HUDView.BuffElementPrefab", typeof(HUDBuffElementView) },
            { "HUDView.CookSpotPopoverPrefab", typeof(CookSpotPopoverView) },
            { "IngredientPanelView.ElementPrefab", typeof(IngredientElementView) },
            { "MapView.CookSpotViewPrefab", typeof(CookSpotView) },
            { "NotEnoughGemPanelView.ElementPrefab", typeof(NotEnoughGemElementView) },
            { "PlayerSkillPanelView.ElementPrefab", typeof(PlayerSkillElementView) },
            { "RecipeIndexPanelView.ElementPrefab", typeof(RecipeIndexElementView) },
            { "RecipePanelView.ElementPrefab", typeof(RecipeElementView) },
            { "SearchPanelView.ElementPrefab", typeof(SearchElementView) },
            { "SelectToolPanelView.ElementPrefab", typeof(SelectToolElementView) },
            { "ServerMailPanelView.ElementPrefab", typeof(ServerMailElementView) },
            { "ShopGachaPanelView.PatternPrefab", typeof(ShopGachaPatternView) },
            { "ShopGachaPanelView.ProgressPrefab", typeof(ShopGachaProgressView) },
            { "ShopGachaPanelView.ResultPrefab", typeof(ShopGachaResultView) },
            { "ShopGachaPanelView.TilePrefab", typeof(ShopGachaTileView) },
            { "ShopPanelView.ElementPrefab", typeof(ShopBuyElementView) },
            { "StoreProductPanelView.BundleElementPrefab", typeof(StoreProductBundleElementView) },
            { "StoreProductPanelView.ElementPrefab", typeof(StoreProductElementView) },
            { "ToolPanelView.ButtonPrefab", typeof(ToolButtonElementView) },
            { "ToolPanelView.ElementPrefab", typeof(ToolElementView) },
        };

        /// How many entries the lists the views index by position hold, by field name.
        private static readonly Dictionary<string, int> ListSizes = new Dictionary<string, int>
        {
            { "RatingStarList", 5 },
            { "LevelStarList", 5 },
            { "RewardIconList", 3 },
            { "RewardAmountTextList", 3 },
            { "TileList", 25 },
            { "OptionButtonList", 3 },
            { "OptionIconList", 3 },
            { "OptionSelectedList", 3 },
            { "TagContainerList", 3 },
            { "TagIconList", 3 },
            { "TagNameTextList", 3 },
            { "TagMatchIconList", 3 },
            { "TagMissIconList", 3 },
            { "DishButtonList", 4 },
            { "DishIconList", 4 },
            { "DishNameTextList", 4 },
            { "CurrencyContainerList", 3 },
            { "CurrencyTypeTextList", 3 },
            { "CurrencyIconList", 3 },
            { "CurrencyAmountTextList", 3 },
        };

        /// Fields whose objects sit inside another field's object in the scene, by "OwnerType.Container".
        private static readonly Dictionary<string, string[]> Nested = new Dictionary<string, string[]>
        {
            { "HUDView.KitchenMenuContainer", new[] { "KitchenMenuTopContainer", "KitchenMenuBottomContainer" } },
            { "HUDView.KitchenMenuTopContainer", new[] { "StarterPackButton", "FacebookConnectButton" } },
            { "HUDView.KitchenMenuBottomContainer", new[] { "MainChefChallengeButton", "DinerLevelText", "ChefChallengeProgressContainer", "MainCookbookButton", "MainKitchenBottomFrame", "MainUpgradeButton", "MainShopButton", "ShopRefreshedBubble", "NpcButton" } },
            { "HUDView.ChefChallengeProgressContainer", new[] { "ChefChallengeProgressText" } },
            { "HUDView.UpgradeMenuContainer", new[] { "PlayerSkillButton", "ToolButton", "BoosterButton" } },
            { "ShopGachaPanelView.PatternContainer", new[] { "IngredientPatternContainer", "IngredientNameText", "RequireDiscoverText" } },
            { "ShopGachaPanelView.RetryContainer", new[] { "RetryContent", "VideoRetryButton", "VideoRetryBlock", "RetryAttemptCountText", "GemRetryButtonText" } },
            { "ShopGachaPanelView.VideoRetryBlock", new[] { "VideoRetryRemainTimeText" } },
            { "OptionPanelView.CheatGrid", new[] { "CurrentLevelText", "CheatIAPText", "CheatForceShinyText", "CheatShowHintText", "CheatSkipVideoText", "ToggleEventIdText", "ResetText" } },
            { "ToolElementView.LockedContainer", new[] { "LockedToolIcon", "LockedToolNameText", "LockedText" } },
            { "ToolElementView.CurrencyContainer", new[] { "CurrencyIcon", "CurrencyText" } },
            { "BuyToolPanelView.LockedContainer", new[] { "LockedText" } },
            { "BuyToolPanelView.BuyButton", new[] { "BuyButtonBackground", "BuyCurrencyIcon", "BuyCurrencyAmountText" } },
            { "PlayerSkillElementView.LockedContainer", new[] { "LockedText" } },
            { "PlayerSkillElementView.CurrencyContainer", new[] { "CurrencyIcon", "CurrencyText" } },
            { "PlayerSkillPanelView.UpgradeContainer", new[] { "UpgradeContent", "PlayerSkillIcon", "PlayerSkillDescriptionText", "NextSkillLevelText", "UpgradeButton", "UpgradeCurrencyIcon", "UpgradeCurrencyAmountText" } },
            { "DecorationElementView.LockedContainer", new[] { "LockedDecorationIcon", "LockedDecorationNameText", "LockedText" } },
            { "DecorationElementView.CurrencyContainer", new[] { "CurrencyIcon", "CurrencyText" } },
            { "BuyCustomizationPanelView.LockedContainer", new[] { "LockedText" } },
            { "BuyCustomizationPanelView.BuyButton", new[] { "BuyButtonBackground", "BuyCurrencyIcon", "BuyCurrencyAmountText" } },
            { "AchievementElementView.RewardContainer", new[] { "RewardIcon", "RewardAmountText" } },
            { "AchievementPanelView.SocialAchievementContainer", new[] { "SocialAchievementText" } },
            { "ProfilePanelView.EditContainer", new[] { "EditContent", "EditPlayerNameText", "ConfirmButton", "ConfirmButtonBackground", "ConfirmButtonText" } },
            { "CookSpotPopoverView.LockedContainer", new[] { "LockedText" } },
            { "CookSpotPopoverView.CookContainer", new[] { "RemainTimeText", "RushGemText" } },
            { "GachaRecipePanelView.MagicPowderContainer", new[] { "MagicPowderAmountText" } },
            { "GachaRecipePanelView.DishInfoContainer", new[] { "DishInfoText" } },
            { "GachaRecipePanelView.ToolContainer", new[] { "ToolDescriptionText" } },
            { "GachaRecipeResultPanelView.FVProgressContainer", new[] { "FVProgress", "FVProgressText" } },
            { "GachaRecipeResultPanelView.GemProgressContainer", new[] { "GemProgress", "GemProgressText" } },
            { "GachaRecipeResultPanelView.MagicPowderEffectContainer", new[] { "MagicPowderEffectIcon", "MagicPowderEffectText" } },
            { "GachaRecipeResultPanelView.ConfirmButton", new[] { "ConfirmButtonText" } },
            { "GachaRecipeResultPanelView.ServeButton", new[] { "ServeCoinText" } },
            { "GachaRecipeResultPanelView.RemainDishCountBubble", new[] { "RemainDishCountText" } },
            { "RecipeDetailPanelView.LockedContainer", new[] { "ShowHintGemAmountText" } },
            { "RecipeDetailPanelView.RushShowHintContainer", new[] { "ShowHintRemainTimeText" } },
            { "RecipeDetailPanelView.FVProgressContainer", new[] { "FVProgress", "FVProgressText" } },
            { "RecipeDetailPanelView.GemProgressContainer", new[] { "GemProgress", "GemProgressText" } },
            { "RecipeIndexElementView.LockedContainer", new[] { "UnlockDinerLevelText" } },
            { "TriggerEventPanelView.InputContainer", new[] { "InputIcon", "InputAmountText" } },
            { "TriggerEventResultPanelView.EarnContainer", new[] { "EarnIcon", "EarnTypeText", "EarnAmountText" } },
            { "TriggerEventResultPanelView.EffectContainer", new[] { "EffectIcon", "EffectText" } },
            { "TriggerEventResultPanelView.CustomizationContainer", new[] { "CustomizationIcon" } },
            { "FoodQuizResultPanelView.RewardContainer", new[] { "RewardIcon", "RewardAmountText" } },
            { "ChefChallengeRecipeDetailPanelView.TagContainer", new[] { "TagIcon", "TagNameText" } },
            { "ChefChallengeRecipeDetailPanelView.ToolContainer", new[] { "ToolIcon", "ToolNameText" } },
            { "ChefChallengePanelView.CompleteContainer", new[] { "RotateBg", "CompleteBanner", "CompleteBannerText", "DinerLevelIcon", "DinerLevelText", "CompleteButton" } },
        };

        /// Inner containers that the scene keeps hidden until their panel opens them, by "OwnerType.Field".
        private static readonly HashSet<string> Hidden = new HashSet<string>
        {
            "WhatsNewPanelView.WhatsNewContainer",
            "ShopGachaPanelView.VideoRetryBlock",
        };

        /// The tutorial prefabs in Resources/Views/UI/Tutorial; "Arrow" ones show a hand, the
        /// others an NPC bubble.
        private static readonly string[] Tutorials =
        {
            "IntroDialog", "IntroDialog2", "BubbleCookArrow", "BubbleRushArrow", "BubbleCollectArrow",
            "PreShopDialog", "ShopButtonArrow", "ShopKeeperDialog", "NormalGachaArrow", "PatternHintDialog",
            "PatternHintArrow", "AddStepDialog", "FinishShopDialog", "PreChallengeDialog", "ChallengeButtonArrow",
            "FinishDialog", "ToolUpgradeButtonArrow", "ToolTypeButtonArrow", "ToolElementArrow",
            "ToolConfirmBuyArrow", "ToolFinishDialog", "MagicPowderDialog",
        };

        /// <summary>
        /// Commands.Wait treats Root comparing equal to null after a step as the scene having been
        /// destroyed, and then calls Build again.
        /// </summary>
        public static GameObject Root { get; private set; }
        /// <summary>
        /// Stored as an absolute path, so a rebuild reuses the same folder even if the working
        /// directory has changed since.
        /// </summary>
        public static string DataDir { get; private set; }
        /// <summary>
        /// Kept only so that a rebuild passes the same cheat setting to the new ProjectRoot.
        /// </summary>
        public static bool EnableCheat { get; private set; }

        /// <summary>
        /// Prefabs are parented here, and because this object stays inactive they are never
        /// activeInHierarchy. Commands.Find and Screen, which filter on that, never pick them up.
        /// </summary>
        private static GameObject _prefabs;

        /// Builds the scene with its save in dataDir and ProjectRoot's EnableCheat as given (a debug
        /// build's setting), activates it and steps one frame, so the game has started when this
        /// returns. Whatever ran before is ended first: the engine is reset, the database closed and
        /// SC emptied.
        public static GameObject Build(string dataDir, bool enableCheat = false)
        {
            // Each run starts clean: engine state is reset, the static database connection is
            // closed and cleared, and SC is emptied. This is what lets Build also serve as the
            // reload after a frame destroys the scene.
            EngineLoop.Reset();
            IDataAccessObjectExtensionMethods.Connection?.Close();
            IDataAccessObjectExtensionMethods.Connection = null;
            SC.Clear();
            // A relative folder such as "save" is resolved against the current working directory
            // now, and created if absent.
            DataDir = Path.GetFullPath(dataDir);
            EnableCheat = enableCheat;
            Directory.CreateDirectory(DataDir);
            // Game code that reads Application.persistentDataPath gets this folder for its save
            // files.
            Application.persistentDataPath = DataDir;

            Root = new GameObject("Scene");
            // The root stays inactive while objects are added, so Start does not run for any
            // component until the fields below are filled and the root is switched on.
            Root.SetActive(false);
            _prefabs = Child(Root, "Prefabs");
            // Deactivated on its own so it stays inactive after Root is activated.
            _prefabs.SetActive(false);

            Child(Root, "Main Camera").AddComponent<Camera>().gameObject.tag = "MainCamera";
            Child(Root, "UICamera").AddComponent<Camera>().gameObject.tag = "UICamera";
            Child(Root, "EventSystem").AddComponent<EventSystem>();
            var pool = Child(Root, "SpawnPool (World)").AddComponent<SpawnPool>();
            // The pool's entry is keyed by the same name WorldPoolManager uses. Building it
            // through Prefab completes the PlayerView's fields too.
            pool.prefabs[WorldPoolManager.PlayerViewPrefab] = Prefab(WorldPoolManager.PlayerViewPrefab, typeof(PlayerView)).transform;
            var projectRoot = Child(Root, "ProjectRoot").AddComponent<ProjectRoot>();
            // The cheat flag is set before activation, so ProjectRoot.Start already sees it.
            projectRoot.EnableCheat = enableCheat;

            foreach (var name in Tutorials)
            {
                // Each tutorial prefab is registered under its Resources path, so a load by that
                // path returns the built object.
                Resources.Register("Views/UI/Tutorial/" + name, TutorialPrefab(name));
            }
            // ToList snapshots the tree because Complete adds children while it runs. Objects it
            // creates here are not revisited, which is why Prefab completes its own tree. Prefabs
            // already built, such as the tutorials and the player view, are visited again, but the
            // null checks in Complete keep their filled fields from being replaced.
            foreach (var go in Descendants(Root).ToList())
            {
                Complete(go);
            }
            foreach (var field in typeof(ViewManager).GetFields())
            {
                // Every view held in a public ViewManager field is hidden except MapView, which
                // stays visible from the start. Fields that are null or hold something other than
                // a BaseView are skipped by the pattern match.
                if (field.GetValue(projectRoot.ViewManager) is BaseView view && !(view is MapView))
                {
                    view.gameObject.SetActive(false);
                }
            }

            // Activating the root and stepping once runs ProjectRoot.Start, so callers get a game
            // that has already started.
            Root.SetActive(true);
            EngineLoop.Step();
            return Root;
        }

        /// The scene's objects and the objects made at the top level since, depth first in
        /// sibling order.
        public static IEnumerable<GameObject> AllObjects()
        {
            // Only parentless objects are expanded, so a nested object appears once, under its own
            // root. Top-level objects keep EngineLoop.GameObjects' order, which includes objects
            // created at the top level after Build.
            return EngineLoop.GameObjects.Where(go => go.transform.parent == null).SelectMany(Descendants);
        }

        /// <summary>
        /// A lazy recursive iterator that yields a parent before its children, in sibling order.
        /// Callers that change the tree while walking it take a ToList first.
        /// </summary>
        private static IEnumerable<GameObject> Descendants(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform)
            {
                foreach (var d in Descendants(child.gameObject))
                {
                    yield return d;
                }
            }
        }

        private static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            // Passing false keeps the new object's local transform values unchanged by the
            // reparenting.
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        private static GameObject Prefab(string name, Type view)
        {
            // The prefab is named by its "OwnerType.Field" key and placed under the inactive
            // prefab holder.
            var go = Child(_prefabs, name);
            go.AddComponent(view);
            // Completing every part means a prefab whose view has prefab or list fields of its own
            // gets those filled in turn, so nested prefabs build recursively.
            foreach (var part in Descendants(go).ToList())
            {
                Complete(part);
            }
            return go;
        }

        private static GameObject TutorialPrefab(string name)
        {
            var go = Child(_prefabs, name);
            var view = go.AddComponent<TutorialView>();
            view.TutorialHandList = new List<SkeletonGraphic>();
            // The name alone picks the variant: "ShopButtonArrow" gets the hand layout, while
            // "ShopKeeperDialog" keeps the NPC children and fields.
            if (name.Contains("Arrow"))
            {
                foreach (Transform child in go.transform)
                {
                    if (child.name.StartsWith("Npc") || child.name == "NextSprite")
                    {
                        // For arrow tutorials, child objects whose names start with "Npc", and the
                        // "NextSprite" child, are removed; the matching fields are cleared below
                        // so the view holds no reference to them.
                        UnityEngine.Object.Destroy(child.gameObject);
                    }
                }
                view.NpcBubble = null;
                view.NpcNameText = null;
                view.NpcBubbleText = null;
                view.NextSprite = null;
                view.NpcAnimator = null;
                // Every tutorial gets a non-null hand list, but only arrow ones get a hand in it:
                // a new "TutorialHand" child with a SkeletonGraphic.
                view.TutorialHandList.Add(Child(go, "TutorialHand").AddComponent<SkeletonGraphic>());
            }
            // Only the tutorial object itself is completed here; Build's later pass also reaches
            // the children.
            Complete(go);
            return go;
        }

        /// Sets the prefab and list fields of the object's own components, and gives a panel the
        /// vertical layout group its scroll reset looks for.
        private static void Complete(GameObject go)
        {
            // Each MonoBehaviour on the object is handled on its own; the object's children are
            // not visited.
            foreach (var component in go.GetComponents<MonoBehaviour>())
            {
                Complete(go, component);
            }
        }

        private static void Complete(GameObject go, Component component)
        {
            var type = component.GetType();
            // Only components from the game's own assembly, the one holding ProjectRoot, are
            // filled; engine and library components are left as they are.
            if (type.Assembly != typeof(ProjectRoot).Assembly)
            {
                return;
            }
            // A field can match several rules. For example, ShopGachaPanelView.VideoRetryBlock is
            // moved into RetryContainer, receives its own nested text and is hidden.
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                var key = type.Name + "." + field.Name;
                if (key == "GachaRecipeResultPanelView.RecipeBanner")
                {
                    ((Component)field.GetValue(component)).gameObject.AddComponent<CanvasGroup>();
                }
                if (key == "ServerMailPanelView.CacheElementObject")
                {
                    // The mailbox's pool of spare rows is out of sight.
                    ((Component)field.GetValue(component)).gameObject.SetActive(false);
                }
                // The container and each listed part may be either a GameObject or a Component.
                // Whole subtrees move, so chains like KitchenMenuContainer,
                // KitchenMenuTopContainer and StarterPackButton nest the same way whatever order
                // the fields are visited in.
                if (Nested.TryGetValue(key, out var inner))
                {
                    var value = field.GetValue(component);
                    var container = value is GameObject box ? box.transform : ((Component)value).transform;
                    foreach (var name in inner)
                    {
                        // Each listed name must be a public field on the same type and hold a
                        // non-null object.
                        var part = type.GetField(name).GetValue(component);
                        (part is GameObject partObject ? partObject.transform : ((Component)part).transform).SetParent(container, false);
                    }
                }
                // A hidden entry's field must hold a GameObject, and the cast requires it.
                if (Hidden.Contains(key))
                {
                    ((GameObject)field.GetValue(component)).SetActive(false);
                }
                // A prefab is made only while the GameObject field is still null and its
                // "OwnerType.Field" key is listed. Each owner instance gets its own prefab; for
                // example, EarnPanelView.ElementPrefab receives one carrying a RewardElementView.
                if (field.FieldType == typeof(GameObject) && field.GetValue(component) == null && PrefabViews.ContainsKey(key))
                {
                    field.SetValue(component, Prefab(key, PrefabViews[key]));
                }
                else if (ListSizes.ContainsKey(field.Name) && field.GetValue(component) == null)
                {
                    // The field type must be a generic list type with a parameterless constructor.
                    var list = (IList)Activator.CreateInstance(field.FieldType);
                    var itemType = field.FieldType.GetGenericArguments()[0];
                    for (int i = 0; i < ListSizes[field.Name]; i++)
                    {
                        var item = Child(go, field.Name + i);
                        // Depending on the item type, each entry is the child object itself, its
                        // Transform, or a new component of the item type added to it.
                        list.Add(itemType == typeof(GameObject) ? item : itemType == typeof(Transform) ? item.transform : (object)item.AddComponent(itemType));
                    }
                    field.SetValue(component, list);
                }
            }
            // Runs after the field loop, so any child the loop added counts. A panel with no
            // VerticalLayoutGroup anywhere beneath it, active or not, gets a "Content" child
            // holding one.
            if (component is BasePanelView && go.GetComponentInChildren<VerticalLayoutGroup>(true) == null)
            {
                Child(go, "Content").AddComponent<VerticalLayoutGroup>();
            }
        }
    }
}

/*
 * The cook panel for one cook spot. Init keeps the spot, resets the choices and keeps the tool
 * type chosen last (the first unlocked type by unlock level at first). The player fills two
 * ingredient slots from storage (a slot tap steps to the next owned ingredient), switches the
 * tool type, picks the tool of that type in SelectToolPanelView, and may add magic powder, whose
 * switch stays hidden while the MagicPowderDialog tutorial runs. DishInfoContainer,
 * MagicPowderInfoContainer and ToolContainer are info pop-ups that back closes innermost first.
 * Start hands the choices to UserService.StartUserCookSpot and closes; the spot's views follow
 * the change through their subscriptions.
 */
using System.Collections.Generic;
using System.Linq;
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class GachaRecipePanelView : BasePanelView
    {
        public Image ToolIcon;
        public Text ToolNameText;
        public Text CookTimeText;
        public GameObject ToolNotAvailableContainer;
        public Image Ingredient1Icon;
        public Text Ingredient1Text;
        public Image Ingredient2Icon;
        public Text Ingredient2Text;
        public GameObject MagicPowderContainer;
        public GameObject MagicPowderCheck;
        public Text MagicPowderAmountText;
        public Button StartButton;
        public Image StartButtonBackground;

        public GameObject DishInfoContainer;
        public Text DishInfoText;
        public GameObject MagicPowderInfoContainer;
        public GameObject ToolContainer;
        public Text ToolDescriptionText;

        private UserCookSpot _userCookSpot;
        private UserToolSpot _userToolSpot;
        private UserIngredient _ingredient1;
        private UserIngredient _ingredient2;
        private bool _withMagicPowder;

        public void Init(UserCookSpot userCookSpot)
        {
            _userCookSpot = userCookSpot;
            if (_userToolSpot == null)
            {
                _userToolSpot = GetUnlockedToolSpotList().First();
            }
            _ingredient1 = null;
            _ingredient2 = null;
            _withMagicPowder = false;
            DishInfoContainer.SetActive(false);
            MagicPowderInfoContainer.SetActive(false);
            ToolContainer.SetActive(false);

            // The switch shows once the player has met magic powder through its dialog; while the
            // dialog runs, TutorialView calls ShowMagicPowderContainer when it finishes.
            if (UserService.UserData.UserMagicPowder > 0 && !UserService.IsTutorialFinished("MagicPowderDialog"))
            {
                UserService.CheckStartTutorial("MagicPowderDialog");
            }
            MagicPowderContainer.SetActive(!UserService.IsTutorialStarted("MagicPowderDialog"));
            RefreshLanguage();
        }

        private List<UserToolSpot> GetUnlockedToolSpotList()
        {
            return UserService.UserToolSpotList
                .Where(x => UserService.GetTool(x.ToolType).UnlockDinerLevel <= UserService.UserData.DinerLevel)
                .OrderBy(x => UserService.GetTool(x.ToolType).UnlockDinerLevel).ToList();
        }

        private UserTool GetUserTool()
        {
            return UserService.UserToolDict.Values.FirstOrDefault(x => x.ToolId == _userToolSpot.ToolId);
        }

        /// <summary>
        /// A tool placed at another cook spot cannot cook here too.
        /// </summary>
        private bool IsToolAvailable()
        {
            return _userToolSpot.ToolId > 0
                && !UserService.UserCookSpotList.Any(x => x != _userCookSpot && x.ToolId == _userToolSpot.ToolId);
        }

        private bool CanStart()
        {
            if (_userCookSpot.Tool != null || _ingredient1 == null || _ingredient2 == null || !IsToolAvailable())
            {
                return false;
            }
            // The same ingredient in both slots needs two of it.
            var needed = _ingredient1 == _ingredient2 ? 2 : 1;
            return _ingredient1.Quantity >= needed && _ingredient2.Quantity >= needed
                && (!_withMagicPowder || UserService.UserData.UserMagicPowder > 0);
        }

        private int GetIngredientRarity()
        {
            var rarity = _ingredient1 != null ? _ingredient1.Ingredient.Rarity : 0;
            return _ingredient2 != null ? Mathf.Max(rarity, _ingredient2.Ingredient.Rarity) : rarity;
        }

        private void UpdateIngredientSlot(UserIngredient userIngredient, Image icon, Text text)
        {
            icon.gameObject.SetActive(userIngredient != null);
            if (userIngredient == null)
            {
                text.text = UserService.GetUIText("GachaRecipePanelText1");
                return;
            }
            icon.sprite = ViewManager.UIAtlas.GetSprite(userIngredient.Ingredient.Icon);
            text.text = UserService.GetOtherText("IngredientName", userIngredient.IngredientId) + " x" + userIngredient.Quantity;
        }

        public void UpdateLayout()
        {
            ToolIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_tool_" + _userToolSpot.ToolType.ToLower());
            var userTool = GetUserTool();
            // A type without a tool yet shows the type's name and no cook time.
            ToolNameText.text = userTool != null
                ? UserService.GetOtherText("ToolName", userTool.ToolId)
                : UserService.GetUIText(_userToolSpot.ToolType + "Text");
            CookTimeText.text = userTool != null ? UserService.GetUserToolGachaTime(userTool).UnitTimerText(true) : string.Empty;
            ToolNotAvailableContainer.SetActive(!IsToolAvailable());

            UpdateIngredientSlot(_ingredient1, Ingredient1Icon, Ingredient1Text);
            UpdateIngredientSlot(_ingredient2, Ingredient2Icon, Ingredient2Text);

            MagicPowderCheck.SetActive(_withMagicPowder);
            MagicPowderAmountText.text = UserService.UserData.UserMagicPowder.ToString();

            var canStart = CanStart();
            StartButton.enabled = canStart;
            StartButtonBackground.sprite = ViewManager.UIAtlas.GetSprite(canStart ? "button_blue_2" : "button_grey_2");
        }

        /// <summary>
        /// Called by SelectToolElementView after the picked tool was assigned to this spot.
        /// </summary>
        public void SelectUserToolSpot(UserToolSpot userToolSpot)
        {
            _userToolSpot = userToolSpot;
            ToolContainer.SetActive(false);
            UpdateLayout();
        }

        /// <summary>
        /// Called when the MagicPowderDialog tutorial finishes.
        /// </summary>
        public void ShowMagicPowderContainer()
        {
            MagicPowderContainer.SetActive(true);
        }

        /* Event Handling */
        /// <summary>
        /// slot is 1 or 2 (set on each slot's button). Each tap moves that slot to the next owned
        /// ingredient in storage order, wrapping around.
        /// </summary>
        public void OnIngredientButtonClick(int slot)
        {
            SoundManager.PlayButtonGeneral();
            var list = UserService.UserIngredientList.Where(x => x.Quantity > 0)
                .OrderBy(x => x.Ingredient.SortOrder).ToList();
            var current = slot == 1 ? _ingredient1 : _ingredient2;
            var next = list.Count > 0 ? list[(list.IndexOf(current) + 1) % list.Count] : null;
            if (slot == 1)
            {
                _ingredient1 = next;
            }
            else
            {
                _ingredient2 = next;
            }
            UpdateLayout();
        }

        public void OnToolTypeButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            var list = GetUnlockedToolSpotList();
            _userToolSpot = list[(list.IndexOf(_userToolSpot) + 1) % list.Count];
            UpdateLayout();
        }

        public void OnToolButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.SelectToolPanelView.Show();
            ViewManager.SelectToolPanelView.Init(_userToolSpot, GetIngredientRarity());
        }

        public void OnMagicPowderButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            _withMagicPowder = !_withMagicPowder && UserService.UserData.UserMagicPowder > 0;
            UpdateLayout();
        }

        public void OnDishInfoButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Counts the reachable recipes of this tool type that the chosen ingredient types
            // (in either order) can give, unlocked over total.
            var recipeList = UserService.UserRecipeDict.Values.Where(x => x.Recipe.ToolType == _userToolSpot.ToolType
                && x.Recipe.UnlockDinerLevel <= UserService.UserData.DinerLevel && MatchesIngredients(x)).ToList();
            DishInfoText.text = recipeList.Count(x => x.IsUnlocked) + "/" + recipeList.Count;
            DishInfoContainer.SetActive(true);
        }

        private bool MatchesIngredients(UserRecipe userRecipe)
        {
            if (_ingredient1 == null || _ingredient2 == null)
            {
                return true;
            }
            var type1 = _ingredient1.Ingredient.IngredientType;
            var type2 = _ingredient2.Ingredient.IngredientType;
            return (userRecipe.Ingredient1.IngredientType == type1 && userRecipe.Ingredient2.IngredientType == type2)
                || (userRecipe.Ingredient1.IngredientType == type2 && userRecipe.Ingredient2.IngredientType == type1);
        }

        public void OnMagicPowderInfoButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            MagicPowderInfoContainer.SetActive(true);
        }

        public void OnToolInfoButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            var userTool = GetUserTool();
            ToolDescriptionText.text = userTool != null ? UserService.GetOtherText("ToolDescription", userTool.ToolId) : string.Empty;
            ToolContainer.SetActive(true);
        }

        public void OnCloseDishInfoContainerButtonClick()
        {
            SoundManager.PlayButtonClose();
            DishInfoContainer.SetActive(false);
        }

        public void OnCloseMagicPowderInfoContainerButtonClick()
        {
            SoundManager.PlayButtonClose();
            MagicPowderInfoContainer.SetActive(false);
        }

        public void OnCloseToolContainerButtonClick()
        {
            SoundManager.PlayButtonClose();
            ToolContainer.SetActive(false);
        }

        /// <summary>
        /// Swaps this panel for the recipe index behind the black-out; the index's back button
        /// reopens this panel for the same spot.
        /// </summary>
        public void OnRecipeIndexButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() =>
            {
                Close();
                ViewManager.RecipeIndexPanelView.Show();
                ViewManager.RecipeIndexPanelView.Init(_userCookSpot);
                ViewManager.HUDView.ToggleMenu("Cook");
            });
        }

        public void OnStartButtonClick()
        {
            if (!CanStart())
            {
                return;
            }
            SoundManager.PlayButtonGeneral();
            UserService.StartUserCookSpot(_userCookSpot, _userToolSpot, _ingredient1.Ingredient, _ingredient2.Ingredient,
                _withMagicPowder);
            Close();
        }

        public override void RefreshLanguage()
        {
            if (_userCookSpot != null)
            {
                UpdateLayout();
            }
            base.RefreshLanguage();
        }
    }
}

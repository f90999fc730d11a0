/*
 * Celebrates a new diner level. Init lists, one DinerLevelUpElementView row each, the rewards of
 * the reached level's reward group, then what the level unlocks: a count of new recipes, and the
 * ingredients, tools and customizations whose unlock level it is (trigger-event items left out).
 * The rows fade in one after another and the confirm button shows last; back presses it only
 * then. The reward group was paid by the level-up itself; confirming clears ShowDinerLevelUp so the
 * panel does not open at the next start, refreshes the HUD notices and closes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QUARENEX.Models;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class DinerLevelUpPanelView : BasePanelView
    {
        public Text DinerLevelText;
        public LayoutGroup ElementGrid;
        public GameObject ElementPrefab;
        public Button ConfirmButton;

        private List<DinerLevelUpElementView> _elementList = new List<DinerLevelUpElementView>();

        public void Init()
        {
            var level = UserService.UserData.DinerLevel;
            var dinerLevel = DinerLevelDao.GetAll().First(x => x.Level == level);
            DinerLevelText.text = level.ToString();
            ConfirmButton.gameObject.SetActive(false);
            SoundManager.Play("SFX_reward");

            foreach (var element in _elementList)
            {
                element.Dispose();
                Destroy(element.gameObject);
            }
            _elementList.Clear();

            foreach (var reward in UserService.GetRewardList(dinerLevel.RewardGroup))
            {
                switch (reward.RewardType)
                {
                    case "Tool":
                        CreateElementView().Init(UserService.GetTool(reward.RewardReferenceId));
                        break;
                    case "Customization":
                        CreateElementView().Init(UserService.GetCustomization(reward.RewardReferenceId));
                        break;
                    default:
                        CreateElementView().Init(reward);
                        break;
                }
            }
            var recipeCount = UserService.UserRecipeDict.Values.Count(x => x.Recipe.UnlockDinerLevel == level);
            if (recipeCount > 0)
            {
                CreateElementView().Init(recipeCount);
            }
            foreach (var userIngredient in UserService.UserIngredientList
                .Where(x => x.Ingredient.UnlockDinerLevel == level).OrderBy(x => x.Ingredient.SortOrder))
            {
                CreateElementView().Init(userIngredient.Ingredient);
            }
            foreach (var userTool in UserService.UserToolDict.Values
                .Where(x => x.Tool.UnlockDinerLevel == level).OrderBy(x => x.Tool.Order))
            {
                CreateElementView().Init(userTool.Tool);
            }
            foreach (var userCustomization in UserService.UserCustomizationDict.Values
                .Where(x => x.Customization.UnlockDinerLevel == level && x.Customization.UnlockType != "TriggerEvent")
                .OrderBy(x => x.Customization.Order))
            {
                CreateElementView().Init(userCustomization.Customization);
            }

            // Rows start hidden; PlayFadeInAnimation activates each in turn.
            foreach (var element in _elementList)
            {
                element.gameObject.SetActive(false);
            }
            RefreshLanguage();
            StartCoroutine(FadeInAnimation());
        }

        private DinerLevelUpElementView CreateElementView()
        {
            var elementView = Instantiate(ElementPrefab, ElementGrid.transform).GetComponent<DinerLevelUpElementView>();
            _elementList.Add(elementView);
            return elementView;
        }

        private IEnumerator FadeInAnimation()
        {
            yield return new WaitForSecondsRealtime(0.5f);
            foreach (var element in _elementList)
            {
                element.PlayFadeInAnimation();
                SoundManager.Play("SFX_level_board_item");
                yield return new WaitForSecondsRealtime(0.2f);
            }
            yield return new WaitForSecondsRealtime(0.3f);
            ConfirmButton.gameObject.SetActive(true);
        }

        public void OnConfirmButtonClick()
        {
            SoundManager.PlayButtonCollect();
            var userData = UserService.UserData;
            userData.ShowDinerLevelUp = false;
            UserDataDao.Save(userData);
            Close();
            ViewManager.HUDView.RefreshNewUpgradeNotice();
            ViewManager.HUDView.RefreshNewCustomizationNotice();
        }

        public override void RefreshLanguage()
        {
            foreach (var element in _elementList)
            {
                element.RefreshLanguage();
            }
            base.RefreshLanguage();
        }
    }
}

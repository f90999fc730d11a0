/*
 * The food quiz a visiting npc sets. Init takes the npc's FoodQuizConfig for the current diner
 * level, deals RecipeCount of the player's unlocked dishes (at most one per dish slot) in random
 * order and takes the tags of one of them, picked at random, as the npc's wish, shown as tag
 * icons and names. Tapping a dish slot serves that dish: the quiz closes and
 * FoodQuizResultPanelView scores it against the wish. The back key is ignored here.
 */
using System.Collections.Generic;
using System.Linq;
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class FoodQuizPanelView : BasePanelView
    {
        public Image NpcIcon;
        public Text NpcNameText;
        public List<GameObject> TagContainerList;
        public List<Image> TagIconList;
        public List<Text> TagNameTextList;
        public List<Button> DishButtonList;
        public List<Image> DishIconList;
        public List<Text> DishNameTextList;

        private int _npcId;
        private FoodQuizConfig _foodQuizConfig;
        private List<UserRecipe> _dishList;
        private List<Tag> _wishTagList;

        public void Init(int npcId)
        {
            _npcId = npcId;
            _foodQuizConfig = UserService.GetFoodQuizConfig(npcId);
            _dishList = UserService.UserRecipeDict.Values.Where(x => x.IsUnlocked)
                .OrderBy(x => SecureRandom.value)
                .Take(Mathf.Min(_foodQuizConfig.RecipeCount, DishButtonList.Count)).ToList();
            _wishTagList = _dishList.OrderBy(x => SecureRandom.value).First().TagList.ToList();

            NpcIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_task_npc_" + _npcId);
            for (var i = 0; i < TagContainerList.Count; i++)
            {
                TagContainerList[i].SetActive(i < _wishTagList.Count);
                if (i < _wishTagList.Count)
                {
                    TagIconList[i].sprite = ViewManager.UIAtlas.GetSprite(_wishTagList[i].Icon);
                }
            }
            for (var i = 0; i < DishButtonList.Count; i++)
            {
                DishButtonList[i].gameObject.SetActive(i < _dishList.Count);
                if (i < _dishList.Count)
                {
                    DishIconList[i].sprite = ViewManager.GetRecipeSprite(_dishList[i].Recipe.Icon);
                }
            }
            RefreshLanguage();
        }

        /// <summary>
        /// index is the slot's position, 0 first (set on each slot's button).
        /// </summary>
        public void OnDishButtonClick(int index)
        {
            SoundManager.PlayButtonGeneral();
            Close();
            ViewManager.FoodQuizResultPanelView.Show();
            ViewManager.FoodQuizResultPanelView.Init(_foodQuizConfig, _dishList[index], _wishTagList);
        }

        public override void RefreshLanguage()
        {
            if (_foodQuizConfig != null)
            {
                NpcNameText.text = UserService.GetOtherText("NpcName", _npcId);
                for (var i = 0; i < _wishTagList.Count && i < TagNameTextList.Count; i++)
                {
                    TagNameTextList[i].text = UserService.GetOtherText("TagName", _wishTagList[i].TagId);
                }
                for (var i = 0; i < _dishList.Count; i++)
                {
                    DishNameTextList[i].text = UserService.GetRecipeText("Name", _dishList[i].RecipeId);
                }
            }
            base.RefreshLanguage();
        }
    }
}

/*
 * Scores a food quiz answer. Init counts how many of the npc's wished tags the served dish
 * carries: each match is worth the config's MatchTagReward, and matching them all wins the quiz
 * and adds BonusReward, in the config's RewardCurrencyType. The wished tags are then revealed one
 * by one with a tick or a cross, followed by the reward and the confirm button, which back presses
 * only once it shows. Confirming completes the quiz through UserService (reward, tag matches, win
 * count, the npc leaves) and closes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class FoodQuizResultPanelView : BasePanelView
    {
        public Image DishIcon;
        public Text DishNameText;
        public Text ResultTitleText;
        public List<GameObject> TagContainerList;
        public List<Image> TagIconList;
        public List<GameObject> TagMatchIconList;
        public List<GameObject> TagMissIconList;
        public GameObject RewardContainer;
        public Image RewardIcon;
        public Text RewardAmountText;
        public Button ConfirmButton;

        private FoodQuizConfig _foodQuizConfig;
        private UserRecipe _userRecipe;
        private List<bool> _matchList;
        private List<Tag> _matchTagList;
        private int _rewardAmount;
        private bool _isWin;

        public void Init(FoodQuizConfig foodQuizConfig, UserRecipe userRecipe, List<Tag> wishTagList)
        {
            _foodQuizConfig = foodQuizConfig;
            _userRecipe = userRecipe;
            _matchList = wishTagList.Select(x => userRecipe.TagList.Any(y => y.TagId == x.TagId)).ToList();
            var matchCount = _matchList.Count(x => x);
            _isWin = matchCount == _matchList.Count;
            _matchTagList = wishTagList.Where((x, i) => _matchList[i]).ToList();
            _rewardAmount = UserService.GetFoodQuizReward(_foodQuizConfig, matchCount, _isWin);

            DishIcon.sprite = ViewManager.GetRecipeSprite(_userRecipe.Recipe.Icon);
            for (var i = 0; i < TagContainerList.Count; i++)
            {
                TagContainerList[i].SetActive(i < wishTagList.Count);
                TagMatchIconList[i].SetActive(false);
                TagMissIconList[i].SetActive(false);
                if (i < wishTagList.Count)
                {
                    TagIconList[i].sprite = ViewManager.UIAtlas.GetSprite(wishTagList[i].Icon);
                }
            }
            RewardIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + _foodQuizConfig.RewardCurrencyType.ToLower());
            RewardAmountText.text = Converters.ShortenNumberText(_rewardAmount);
            ViewManager.UpdateCurrencyText(RewardAmountText, _foodQuizConfig.RewardCurrencyType);
            RewardContainer.SetActive(false);
            ResultTitleText.gameObject.SetActive(false);
            ConfirmButton.gameObject.SetActive(false);
            RefreshLanguage();
            StartCoroutine(RevealAnimation());
        }

        private IEnumerator RevealAnimation()
        {
            for (var i = 0; i < _matchList.Count && i < TagContainerList.Count; i++)
            {
                yield return new WaitForSecondsRealtime(0.5f);
                TagMatchIconList[i].SetActive(_matchList[i]);
                TagMissIconList[i].SetActive(!_matchList[i]);
                SoundManager.Play(_matchList[i] ? "SFX_card_select" : "SFX_card_incorrect");
            }
            yield return new WaitForSecondsRealtime(0.5f);
            ResultTitleText.gameObject.SetActive(true);
            RewardContainer.SetActive(_rewardAmount > 0);
            SoundManager.Play("SFX_reward");
            yield return new WaitForSecondsRealtime(0.5f);
            ConfirmButton.gameObject.SetActive(true);
        }

        public void OnConfirmButtonClick()
        {
            SoundManager.PlayButtonCollect();
            UserService.CompleteFoodQuiz(_foodQuizConfig, _matchTagList, _isWin);
            Close();
        }

        public override void RefreshLanguage()
        {
            if (_userRecipe != null)
            {
                DishNameText.text = UserService.GetRecipeText("Name", _userRecipe.RecipeId);
                ResultTitleText.text = UserService.GetUIText(_isWin ? "FoodQuizResultPanelText1" : "FoodQuizResultPanelText2");
            }
            base.RefreshLanguage();
        }
    }
}

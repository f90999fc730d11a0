/*
 * Shows what the player has just earned, one reward tile per entry: every reward of a store
 * product's reward group, a single currency amount, or an ingredient with its quantity. It only
 * displays; the callers grant the rewards themselves. The tiles of an earlier showing are removed
 * on each Init, and the confirm button (also the back key) closes the panel.
 */
using System.Collections.Generic;
using System.Linq;
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class EarnPanelView : BasePanelView
    {
        public LayoutGroup ElementGrid;
        public GameObject ElementPrefab;

        private List<RewardElementView> _elementList = new List<RewardElementView>();

        public void Init(StoreProduct storeProduct)
        {
            ShowRewardList(UserService.GetRewardList(storeProduct.RewardGroup));
        }

        public void Init(string currencyType, int amount)
        {
            ShowRewardList(new List<Reward> { new Reward { RewardType = currencyType, RewardAmount = amount } });
        }

        public void Init(Ingredient ingredient, int quantity)
        {
            ShowRewardList(new List<Reward>
            {
                new Reward { RewardType = "Ingredient", RewardReferenceId = ingredient.IngredientId, RewardAmount = quantity }
            });
        }

        private void ShowRewardList(IEnumerable<Reward> rewardList)
        {
            SoundManager.Play("SFX_reward");
            foreach (var element in _elementList)
            {
                element.Dispose();
                Destroy(element.gameObject);
            }
            _elementList = rewardList.Select(x => CreateElementView(x)).ToList();
            foreach (var element in _elementList)
            {
                element.PlayFadeInAnimation();
            }
            RefreshLanguage();
        }

        public RewardElementView CreateElementView(Reward reward)
        {
            var elementView = Instantiate(ElementPrefab, ElementGrid.transform).GetComponent<RewardElementView>();
            elementView.Init(reward);
            return elementView;
        }

        public void OnConfirmButtonClick()
        {
            SoundManager.PlayButtonCollect();
            Close();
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

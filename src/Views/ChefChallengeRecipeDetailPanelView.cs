/*
 * Explains a chef-challenge requirement that is not tied to a recipe. Init shows the challenge
 * type's title and description, the required rating as stars for Dish and MagicPowderDish, the
 * required tag and tool with their names for NewDish and Dish (the tool looked up at rarity 1,
 * either may be missing), and the shiny or magic powder icon for those types. The close button
 * closes it.
 */
using System.Collections.Generic;
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class ChefChallengeRecipeDetailPanelView : BasePanelView
    {
        public Text TitleText;
        public Text DescriptionText;
        public GameObject RatingContainer;
        public List<Image> RatingStarList;
        public GameObject TagContainer;
        public Image TagIcon;
        public Text TagNameText;
        public GameObject ToolContainer;
        public Image ToolIcon;
        public Text ToolNameText;
        public Image AnyIcon;

        private ChefChallengeRecipe _chefChallengeRecipe;
        private Tag _tag;
        private Tool _tool;

        public void Init(UserChefChallengeRecipe userChefChallengeRecipe)
        {
            _chefChallengeRecipe = userChefChallengeRecipe.ChefChallengeRecipe;
            var type = _chefChallengeRecipe.ChefChallengeType;
            var hasTagAndTool = type == "NewDish" || type == "Dish";
            _tag = hasTagAndTool ? UserService.GetTag(_chefChallengeRecipe.ReferenceId) : null;
            _tool = hasTagAndTool ? UserService.GetTool(_chefChallengeRecipe.ToolType, 1) : null;

            TagContainer.SetActive(_tag != null);
            if (_tag != null)
            {
                TagIcon.sprite = ViewManager.UIAtlas.GetSprite(_tag.Icon);
            }
            ToolContainer.SetActive(_tool != null);
            if (_tool != null)
            {
                ToolIcon.sprite = ViewManager.UIAtlas.GetSprite(_tool.Icon);
            }

            // A required rating of 0 is shown as one star, as on the challenge tile.
            RatingContainer.SetActive(type == "Dish" || type == "MagicPowderDish");
            ViewManager.UpdateStarList(Mathf.Max(1, _chefChallengeRecipe.Rating), RatingStarList);

            AnyIcon.gameObject.SetActive(type == "ShinyDish" || type == "MagicPowderDish");
            AnyIcon.sprite = ViewManager.UIAtlas.GetSprite(type == "ShinyDish" ? "challenge_icon_shiny" : "icon_magicpowder");
            RefreshLanguage();
        }

        public override void RefreshLanguage()
        {
            if (_chefChallengeRecipe != null)
            {
                TitleText.text = UserService.GetUIText(_chefChallengeRecipe.ChefChallengeType + "Text");
                DescriptionText.text = UserService.GetUIText(_chefChallengeRecipe.ChefChallengeType + "DescriptionText");
                if (_tag != null)
                {
                    TagNameText.text = UserService.GetOtherText("TagName", _tag.TagId);
                }
                if (_tool != null)
                {
                    ToolNameText.text = UserService.GetUIText(_tool.ToolType + "Text");
                }
            }
            base.RefreshLanguage();
        }
    }
}

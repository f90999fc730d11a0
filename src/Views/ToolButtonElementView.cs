/*
 * Shows one tool-type tab in the kitchen tool panel. Its icon comes from the spot's tool type, its
 * background marks whether it is the selected spot, and a marker appears when that type has a new
 * tool. A tap advances the tool tutorial if the type-button step is running, then reopens the
 * parent panel on this spot.
 */
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class ToolButtonElementView : BaseElementView
    {
        private ToolPanelView _parent;
        private bool _selected;

        public UserToolSpot UserToolSpot;

        public Image Background;
        public Image ToolIcon;
        public Image NewIcon;

        public void Init(ToolPanelView parent, UserToolSpot userToolSpot)
        {
            _parent = parent;
            UserToolSpot = userToolSpot;

            ToolIcon.sprite = ViewManager.UIAtlas.GetSprite(
                "icon_tool_" + UserToolSpot.ToolType.ToLower());

            UpdateSelectedState();
            UpdateNewIcon();
        }

        /// <summary>
        /// Init calls this with no argument, so it compares against null and shows the unselected
        /// look unless UserToolSpot is null. The panel later passes the chosen spot to every
        /// button.
        /// </summary>
        public void UpdateSelectedState(UserToolSpot userToolSpot = null)
        {
            _selected = UserToolSpot == userToolSpot;
            Background.sprite = _selected ?
                ViewManager.UIAtlas.GetSprite("button_tool_select") :
                ViewManager.UIAtlas.GetSprite("hud_button_grey_s");
        }

        public void UpdateNewIcon()
        {
            NewIcon.gameObject.SetActive(UserService.HasNewTool(UserToolSpot.ToolType));
        }

        public void OnToolButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            // Ends the type-button step and starts the element step before the panel rebuilds, so
            // the tool rows appear with the next step already active.
            if (UserService.IsTutorialStarted("ToolTypeButtonArrow"))
            {
                UserService.CheckFinishTutorial("ToolTypeButtonArrow");
                UserService.CheckStartTutorial("ToolElementArrow");
            }
            
            // The parent reruns its whole Init, which reselects the tabs and switches which tool
            // rows are visible.
            _parent.Init(UserToolSpot);
        }
    }
}

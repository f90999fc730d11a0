/*
 * Runs the kitchen tool screen, with a row of type tabs and a list of tool rows for the selected
 * type. Init is called when the screen opens and again on each tab tap. The first call builds the
 * tabs, sorted by the unlock level of each tool type. Tool rows for a type are built the first
 * time that type is selected and kept afterwards. Every call marks the chosen tab, lets each row
 * show or hide itself for the spot, and resets the scroll. Closing clears the rows' subscriptions
 * and refreshes the HUD notice.
 */
using System.Collections.Generic;
using System.Linq;
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class ToolPanelView : BasePanelView
    {
        public UserToolSpot UserToolSpot { get; set; }

        private bool _inited;

        public LayoutGroup ButtonGrid;
        public GameObject ButtonPrefab;

        public LayoutGroup ElementGrid;
        public GameObject ElementPrefab;

        public ScrollRect ToolScrollRect;

        private List<ToolButtonElementView> _buttonList = new List<ToolButtonElementView>();
        private List<ToolElementView> _elementList = new List<ToolElementView>();

        public void Init(UserToolSpot userToolSpot)
        {
            ClearDisposables();
            if (!_inited)
            {
                _inited = true;
                // Tabs are ordered by each type's unlock diner level; for example, types at levels
                // 1, 3 and 7 appear in that order. OrderBy is stable, so equal levels keep the
                // spot list order.
                _buttonList = UserService.UserToolSpotList
                    .OrderBy(x => UserService.GetTool(x.ToolType).UnlockDinerLevel)
                    .Select(x => CreateButtonView(x)).ToList();
            }
            else
            {
                // Later calls only refresh the tab new markers, since reading a tool can change
                // them.
                foreach (var button in _buttonList)
                {
                    button.UpdateNewIcon();
                }
            }

            UserToolSpot = userToolSpot;
            // Rows are cached per type. A type's rows are built once and afterwards only shown or
            // hidden, so _elementList grows as new types are opened.
            if (!_elementList.Any(x => x.UserTool.Tool.ToolType == UserToolSpot.ToolType))
            {
                foreach (var userTool in UserService.UserToolDict.Values
                    .Where(x => x.Tool.ToolType == UserToolSpot.ToolType)
                    .OrderBy(x => x.Tool.Order))
                {
                    _elementList.Add(CreateElementView(userTool));
                }
            }
            foreach (var button in _buttonList)
            {
                button.UpdateSelectedState(UserToolSpot);
            }
            foreach (var element in _elementList)
            {
                element.Resubscribe(UserToolSpot);
            }

            var rectTransform = GetComponentInChildren<VerticalLayoutGroup>()
                .GetComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 0);

            // Invoke finds the method by its name string, so renaming DisableToolScrollRect stops
            // this call without a compile error. The check runs 0.1 seconds after Init.
            Invoke("DisableToolScrollRect", 0.1f);
            
            RefreshLanguage();
        }

        public void DisableToolScrollRect()
        {
            // Scrolling is off while the ToolElementArrow tutorial step is running and on
            // otherwise.
            ToolScrollRect.enabled = !UserService.IsTutorialStarted("ToolElementArrow");
        }

        public ToolButtonElementView CreateButtonView(UserToolSpot userToolSpot)
        {
            var viewGameObject = Instantiate(ButtonPrefab, ButtonGrid.transform);
            var view = viewGameObject.GetComponent<ToolButtonElementView>();
            view.Init(this, userToolSpot);
            return view;
        }

        public ToolElementView CreateElementView(UserTool userTool)
        {
            var viewGameObject = Instantiate(ElementPrefab, ElementGrid.transform);
            var view = viewGameObject.GetComponent<ToolElementView>();
            view.Init(userTool);
            return view;
        }

        public void UpdateNewIcon(string toolType)
        {
            // First() throws if no tab has this tool type, so callers must pass a type that has a
            // spot.
            _buttonList.First(x => x.UserToolSpot.ToolType == toolType).UpdateNewIcon();
        }

        public override void Close()
        {
            foreach (var view in _elementList)
            {
                view.ClearDisposables();
            }
            base.Close();
            ViewManager.HUDView.RefreshNewUpgradeNotice();
        }

        public override void OnCloseButtonClick()
        {
            base.OnCloseButtonClick();
            // After the base close, the HUD's kitchen menu is toggled on.
            ViewManager.HUDView.ToggleMenu("Kitchen", true);
        }
        
        public override void RefreshLanguage()
        {
            foreach (var view in _elementList)
            {
                view.RefreshLanguage();
            }
            base.RefreshLanguage();
        }
    }
}

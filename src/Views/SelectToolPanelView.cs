/*
 * Lists every tool, sorted by its Order, for choosing one for a kitchen tool spot. The rows are
 * built once, on the first Init, and bound again on each later one. Each Init then passes the spot
 * to every row, so a row can hide itself or mark itself unavailable. Init also sets the title and
 * resets the list position.
 */
using QUARENEX.Business;
using Melsatra;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views {
  public class SelectToolPanelView : BasePanelView {
    public UserToolSpot UserToolSpot { get; set; }

    public Text TitleText;
    public LayoutGroup ElementGrid;
    public GameObject ElementPrefab;
    private bool _inited;

    private List<SelectToolElementView> _elementList = new List<SelectToolElementView>();

    public SelectToolPanelView() : base() { }

    public void Init(UserToolSpot userToolSpot, int ingredientRarity) {
      UserToolSpot = userToolSpot;
      if (!_inited) {
        _inited = true;
        // The rows cover all tools of every type; filtering to the spot's type happens in each
        // row's UpdateLayout.
        _elementList = UserService
          .UserToolDict.Values
          .OrderBy(x => x.Tool.Order)
          .Select(x => CreateElementView(x)).ToList();
      } else {
        // Close cleared the rows' IsNew subscriptions; binding each row again renews them.
        foreach (var selectToolElementView in _elementList) {
          selectToolElementView.Init(selectToolElementView.UserTool);
        }
      }

      foreach (var selectToolElementView in _elementList) {
        selectToolElementView.UpdateLayout(UserToolSpot, ingredientRarity);
      }

      // The title comes from a fixed format string, not from a UI text lookup.
      TitleText.text = string.Format("Select {0}", UserToolSpot.ToolType);
      // Setting the y position of the first child VerticalLayoutGroup to 0 means each Init starts
      // the list from the same position.
      var verticalGroupRectTransform = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
      verticalGroupRectTransform.anchoredPosition = new Vector2(verticalGroupRectTransform.anchoredPosition.x, 0f);
      RefreshLanguage();
    }

    public SelectToolElementView CreateElementView(UserTool userTool) {
      var gameObject = Object.Instantiate(ElementPrefab, ElementGrid.transform);
      var selectToolElementView = gameObject.GetComponent<SelectToolElementView>();
      selectToolElementView.Init(userTool);
      return selectToolElementView;
    }

    /// <summary>
    /// Clears each row's IsNew subscription, which the next Init makes again.
    /// </summary>
    public override void Close() {
      foreach (var selectToolElementView in _elementList) {
				selectToolElementView.ClearDisposables();
			}
      base.Close();
    }

    public override void RefreshLanguage() {
      foreach (var selectToolElementView in _elementList) {
        selectToolElementView.RefreshLanguage();
      }
      base.RefreshLanguage();
    }
  }
}

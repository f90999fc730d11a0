/*
 * Shows a grid with one button per known tag and tracks which tags are chosen. Init builds the
 * buttons once, then adopts the caller's tag list and redraws them. Each click toggles a tag in
 * that list and redraws all buttons, and the search button only closes the panel.
 */
using QUARENEX.Business;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views {
  public class SearchPanelView : BasePanelView {
    public GridLayoutGroup ElementGrid;
    public GameObject ElementPrefab;

    private bool _inited;
    private List<Tag> _searchTagList = new List<Tag>();
    private List<SearchElementView> _elementList = new List<SearchElementView>();

    public SearchPanelView() : base() { }

    public void Init(List<Tag> searchTagList) {
      if (!_inited) {
        _inited = true;
        foreach (var tag in UserService.TagDict.Values) {
          _elementList.Add(CreateElementView(tag));
        }
      }

      // The caller's list is kept by reference, not copied, so every toggle changes the caller's
      // list directly.
      _searchTagList = searchTagList;
      RefreshElementList();
      RefreshLanguage();
    }

    public SearchElementView CreateElementView(Tag tag) {
      var gameObject = Object.Instantiate(ElementPrefab, ElementGrid.transform);
      var searchElementView = gameObject.GetComponent<SearchElementView>();
      searchElementView.Init(this, tag);
      return searchElementView;
    }

    public void UpdateSelectedTag(Tag tag) {
      // Adds a missing tag or removes a present one. The two-tag limit is kept by the buttons'
      // block, not here.
      if (!_searchTagList.Contains(tag)) {
        _searchTagList.Add(tag);
      } else {
        _searchTagList.Remove(tag);
      }
      RefreshElementList();
    }

    private void RefreshElementList() {
      foreach (var searchElementView in _elementList) {
        searchElementView.UpdateButton(_searchTagList);
      }
    }

    /* Event Handling */
    public void OnSearchButtonClick() {
      SoundManager.PlayButtonGeneral();
      Close();
    }
  }
}

/*
 * One toggle button in the tag search grid. A click is forwarded to the parent panel, which owns
 * the selected-tag list and redraws every button with it.
 */
using QUARENEX.Business;
using Melsatra;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views {
  public class SearchElementView : BaseElementView {
    private SearchPanelView _parent;

    public Image Background;
    public Image TagIcon;
    public GameObject Block;
    public Tag Tag { get; set; }

    public SearchElementView() : base() { }

    public void Init(SearchPanelView parent, Tag tag) {
      _parent = parent;
      Tag = tag;
      TagIcon.sprite = ViewManager.UIAtlas.GetSprite(Tag.Icon);
      UpdateButton(new List<Tag>());
    }

    public void UpdateButton(List<Tag> selectedTagList) {
      if (selectedTagList.Contains(Tag)) {
        Background.sprite = ViewManager.UIAtlas.GetSprite("trend_button_select");
        Block.SetActive(false);
      } else {
        Background.sprite = ViewManager.UIAtlas.GetSprite("trend_button");
        // Unselected buttons show the block once two tags are chosen, which enforces the two-tag
        // limit. Selected buttons never show it, so they can still be deselected.
        Block.SetActive(selectedTagList.Count == 2);
      }
    }

    /* Event Handling */
    public void OnSelectButtonClick() {
      SoundManager.PlayButtonGeneral();
      _parent.UpdateSelectedTag(Tag);
    }
  }
}

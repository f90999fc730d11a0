/*
 * Plays a trigger event that a visiting npc starts. Init shows the npc, what the event asks for
 * (its InputType and InputAmount) and one slot per option of the event with the option's icon.
 * Tapping a slot selects that option and reveals the confirm button, which back presses only once
 * it shows. Confirming opens TriggerEventResultPanelView for the chosen option; this panel stays
 * open beneath it, because the result panel closes both behind its scene switch.
 */
using System.Collections.Generic;
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class TriggerEventPanelView : BasePanelView
    {
        public Image NpcIcon;
        public Text NpcNameText;
        public GameObject InputContainer;
        public Image InputIcon;
        public Text InputAmountText;
        public List<Button> OptionButtonList;
        public List<Image> OptionIconList;
        public List<GameObject> OptionSelectedList;
        public Button ConfirmButton;

        private TriggerEvent _triggerEvent;
        private List<TriggerEventOption> _optionList;
        private TriggerEventOption _selectedOption;

        public void Init(TriggerEvent triggerEvent)
        {
            _triggerEvent = triggerEvent;
            _selectedOption = null;
            _optionList = UserService.GetTriggerEventOptionList(_triggerEvent.TriggerEventId);

            NpcIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_task_npc_" + _triggerEvent.NpcId);
            InputContainer.SetActive(_triggerEvent.InputAmount > 0);
            if (_triggerEvent.InputAmount > 0)
            {
                InputIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + _triggerEvent.InputType.ToLower());
                InputAmountText.text = Converters.ShortenNumberText(_triggerEvent.InputAmount);
                ViewManager.UpdateCurrencyText(InputAmountText, _triggerEvent.InputType);
            }
            for (var i = 0; i < OptionButtonList.Count; i++)
            {
                OptionButtonList[i].gameObject.SetActive(i < _optionList.Count);
                OptionSelectedList[i].SetActive(false);
                if (i < _optionList.Count && !string.IsNullOrEmpty(_optionList[i].Icon))
                {
                    OptionIconList[i].sprite = ViewManager.UIAtlas.GetSprite(_optionList[i].Icon);
                }
            }
            ConfirmButton.gameObject.SetActive(false);
            RefreshLanguage();
        }

        /// <summary>
        /// index is the slot's position, 0 first (set on each slot's button).
        /// </summary>
        public void OnOptionButtonClick(int index)
        {
            SoundManager.PlayButtonGeneral();
            _selectedOption = _optionList[index];
            for (var i = 0; i < OptionSelectedList.Count; i++)
            {
                OptionSelectedList[i].SetActive(i == index);
            }
            ConfirmButton.gameObject.SetActive(true);
        }

        public void OnConfirmButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ConfirmButton.gameObject.SetActive(false);
            ViewManager.TriggerEventResultPanelView.Show();
            ViewManager.TriggerEventResultPanelView.Init(_selectedOption, _selectedOption.OutputReferenceId);
        }

        public override void RefreshLanguage()
        {
            if (_triggerEvent != null)
            {
                NpcNameText.text = UserService.GetOtherText("NpcName", _triggerEvent.NpcId);
            }
            base.RefreshLanguage();
        }
    }
}

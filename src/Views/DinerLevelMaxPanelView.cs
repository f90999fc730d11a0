/*
 * Notice for the maximum diner level; confirming plays a sound and closes it.
 */
using QUARENEX.Views;

namespace QUARENEX.Views
{
	public class DinerLevelMaxPanelView: BasePanelView
	{
		public void Init()
		{
			RefreshLanguage();
		}

		public void OnConfirmButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			Close();
		}
	}
}

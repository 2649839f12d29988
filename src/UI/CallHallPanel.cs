/*
 * Hub panel that sends the player to the call store or the divination panel. Each switch passes
 * OpenCallHallPanel as the target's return callback, so the target can reopen this hall. The exit
 * button simply closes the panel.
 */
using PelviRio;
using UnityEngine;

namespace Garvibex.UI
{
	public class CallHallPanel : UIPanelBase
	{
		public void InitPanel()
		{
			ShowPanelDirect(UIPanelType.CallHallPanel, false);
		}

		public void OnCallStoreButtonClick()
		{
			Singleton<AudioManager>.Instance.PlayButtonClick();
			// The lambda runs once ChangePanelDirect has switched panels, and passes
			// OpenCallHallPanel as the callback the store receives.
			ChangePanelDirect(UIPanelType.StorePanel,()=> {Singleton<GameUIManager>.Instance.OpenCallStorePanel(Singleton<GameUIManager>.Instance.OpenCallHallPanel);});
		}

		public void OnDivinationButtonClick()
		{
			Singleton<AudioManager>.Instance.PlayButtonClick();
			ChangePanelDirect(UIPanelType.DivinationPanel, () => { Singleton<GameUIManager>.Instance.OpenDivinationPanel(Singleton<GameUIManager>.Instance.OpenCallHallPanel); });
		}

		public void OnExitButtonClick()
		{
			Singleton<AudioManager>.Instance.PlayButtonClick();
			ClosePanelDirect(true);
		}
	}
}

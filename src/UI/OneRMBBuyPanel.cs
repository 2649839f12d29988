/*
 * Panel for a one-off purchase offer whose product id comes from the ActiveData passed to
 * InitPanel. Pressing buy starts a platform purchase. The buy button is hidden when a
 * purchase-success event reports that same product id. The event subscription lives from Start to
 * OnDestroy.
 */
using UnityEngine;
using PelviRio;

namespace Garvibex.UI
{
public class OneRMBBuyPanel : UIPanelBase
{
		public GameObject m_Button;
		private ActiveData m_Data;

	void Start()
	{
		RegistEvent();
	}

	void OnDestroy()
	{
		UnRegistEvent();
	}

	void RegistEvent()
	{
		Singleton<EventSystem>.Instance.BuySomethingSuccessHandler += BuySomethingEventCallBack;
	}

	void UnRegistEvent()
	{
		// Skips unsubscribing when the event system singleton is already gone.
		if (Singleton<EventSystem>.Instance != null)
		{
			Singleton<EventSystem>.Instance.BuySomethingSuccessHandler -= BuySomethingEventCallBack;
		}
	}

	void BuySomethingEventCallBack(object obj, BuySomethingSuccessArg arg)
	{
		// Only a success event for this offer's product id (ActiveArg2) hides the button; other
		// purchases are ignored.
		if (m_Data != null && arg.ProductId == m_Data.ActiveArg2)
		{
			m_Button.SetActive(false);
		}
	}


	public void InitPanel(ActiveData data)
	{
		m_Data = data;
		// The button shows only while the one-off item has not been bought.
		m_Button.SetActive(!Singleton<UserDataManager>.Instance.UserCurrencyData.IsOneRMBHadBuy());
	}

	public void OnBuyClick()
	{
		if (!Singleton<UserDataManager>.Instance.UserCurrencyData.IsOneRMBHadBuy())
		{
			if (m_Data != null && !string.IsNullOrEmpty( m_Data.ActiveArg2))
			{
				// The purchase only starts here; the result arrives later through
				// BuySomethingEventCallBack.
				Singleton<PlatFormManager>.Instance.StartBuySomething(m_Data.ActiveArg2);
			}
			else
			{
				GameDebug.LogError("onermbbuy productname is null!");
			}
		}
		else
		{
			Singleton<GameUIManager>.Instance.ShowMessage(StringType.OneRMBBuy_HadBuy);
		}
	}
}
}

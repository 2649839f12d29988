/*
 * Lists every cumulative sign-in milestone for the current month, one TotalSignObject per
 * milestone. Unused rows are hidden, and milestones beyond the row count are not drawn. The panel
 * is shown after all rows are filled.
 */
using System.Collections.Generic;
using UnityEngine;
using PelviRio;

namespace Garvibex.UI
{
	public class TotalSignInfoPanel : UIPanelBase
	{
		public List<TotalSignObject> m_Objs;
		public void InitPanel()
		{
			var now = Singleton<TimeManager>.Instance.GetTimeNow();
			var datalist = TotalSignDataManager.Instance.GetAllDataInMonth(now);
			for (int i = 0; i < m_Objs.Count; i++)
			{
				if (i < datalist.Count)
				{
					m_Objs[i].gameObject.SetActive(true);
					m_Objs[i].Refresh(datalist[i]);
				}
				else
				{
					m_Objs[i].gameObject.SetActive(false);
				}
			}

			ShowPanel(UIPanelType.TotalSignInfoPanel, true, true);
		}
	}
}

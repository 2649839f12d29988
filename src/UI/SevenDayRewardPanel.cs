/*
 * Seven-day login reward list. SevenDayRewardPanel fills one SevenDayRewardItem per day, with data
 * id i+1, working out each day's claim state from saved sign records. It scrolls toward the
 * claimable day. Tapping a row sends its data back to OnRewardClick. That method checks the claim
 * order again, then grants the reward and rebuilds the whole list.
 */
using System;
using System.Collections.Generic;
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
	public class SevenDayRewardItem : MonoBehaviour
	{
		public List<PackageItem> m_RewardItems;
		public Text m_Title;
		public Button m_RewardButton;
		public Image m_HadGet;
		private SevenDayRewardPanel m_Manager;
		private SevenDayRewardData m_Data;
		/// <summary>
		/// Shows one reward slot per reward entry and hides the rest. The state picks the visuals:
		/// HadGet shows the stamp only, CanGet shows the button only, and any other state shows
		/// neither. A null data leaves the row unchanged.
		/// </summary>
		public void RefreshItem(SevenDayRewardPanel manager, SevenDayRewardData data,SignState state)
		{
			m_Manager = manager;
			if (data != null)
			{
				m_Data = data;
				for (int i = 0; i < m_RewardItems.Count; i++)
				{
					if (i < m_Data.Reward.Count)
					{
						m_RewardItems[i].gameObject.SetActive(true);
						m_RewardItems[i].InitItem(new PackageItemData(m_Data.Reward[i],OnItemClick, -1));
						m_RewardItems[i].Refresh();
					}
					else
					{
						m_RewardItems[i].gameObject.SetActive(false);
					}
				}


				if (state == SignState.HadGet)
				{
					m_HadGet.enabled = true;
					m_RewardButton.gameObject.SetActive(false);
				}
				else if (state == SignState.CanGet)
				{
					m_HadGet.enabled = false;
					m_RewardButton.gameObject.SetActive(true);
				}
				else
				{
					m_HadGet.enabled = false;
					m_RewardButton.gameObject.SetActive(false);
				}

				m_Title.text = string.Format("登录第{0}天", data.Id);
			}
		}

		public void OnClick()
		{
			if (m_Manager != null)
			{
				m_Manager.OnRewardClick(m_Data);
			}
		}

		public void OnItemClick(EquipItemData data)
		{
			Singleton<GameUIManager>.Instance.OpenItemInfo(data);
		}
	}

	public class SevenDayRewardPanel: MonoBehaviour
	{
		public RectTransform m_Content;
		public List<SevenDayRewardItem> m_RewardItem = new List<SevenDayRewardItem>();
		public void InitPanel()
		{
			// True while the previous day was claimed, so only the first unclaimed day after a
			// claimed run (or day 1) can become claimable.
			bool hadGetTomorrowSign = false;
			bool hadGetToday = Singleton<UserDataManager>.Instance.UserInfoData.HadGetSevenDayRewardToady;
			int scrolltoindex = 0;
			for (int i = 0; i < m_RewardItem.Count; i++)
			{
				var data = SevenDayRewardDataManager.Instance.GetData(i+1);
				if (data != null)
				{
					var state = SignState.None;
					bool hadget = Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(data.Id, SignType.SevenDay);
					if (hadget)
					{
						hadGetTomorrowSign = true;
						state = SignState.HadGet;
					}
					else
					{
						// Example: days 1 and 2 claimed and nothing taken today makes day 3
						// CanGet. The flag then resets, so day 4 stays None.
						if (hadGetTomorrowSign || data.Id == 1)
						{
							if (!hadGetToday)
							{
								scrolltoindex = i;
								state = SignState.CanGet;
								hadGetTomorrowSign = false;
							}
						}
					}
					m_RewardItem[i].RefreshItem(this,data,state);
				}
			}
    
			// Scrolls only when the claimable row index is above 1. Index 3 gives an offset of (3
			// - 1) * 177 = 354.
			if (scrolltoindex > 1)
			{
				m_Content.anchoredPosition = new Vector2(0, (scrolltoindex - 1) * 177);
			}
		}

		/// <summary>
		/// Repeats the ordering rule from InitPanel: unclaimed, nothing claimed today, and either
		/// day 1 or the previous day already claimed.
		/// </summary>
		public void OnRewardClick(SevenDayRewardData data)
		{
			int id = data.Id;
			bool hadget = Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(id, SignType.SevenDay);
			bool hadGetToday = Singleton<UserDataManager>.Instance.UserInfoData.HadGetSevenDayRewardToady;
			if (!hadget && !hadGetToday)
			{
				if (id == 1)
				{
					GetReward(data);
				}
				else
				{
					bool hadgetyesterday = Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(id-1, SignType.SevenDay);
					if (hadgetyesterday)
					{
						GetReward(data);
					}
				}

			}
		}

		/// <summary>
		/// The claim is recorded and the currency data saved before the items are granted.
		/// InitPanel then recomputes every row's state.
		/// </summary>
		private void GetReward(SevenDayRewardData data)
		{
			Singleton<UserDataManager>.Instance.UserCurrencyData.GetSignReward(data.Id, SignType.SevenDay);
			Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
			Singleton<UserDataManager>.Instance.AddItem(data.Reward);
			Singleton<GameUIManager>.Instance.OpenGetRewardPanel(data.Reward, false);
			Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.SevenDayReward);
			InitPanel();
		}
	}
}

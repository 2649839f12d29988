/*
 * Builds the daily task list and lets the player act on each entry. RefreshGird reads every task
 * definition and the user's progress, wraps each in a DailyTaskItemData, then sorts and redraws
 * the grid. Tapping an item calls back into OnDailyTaskClick. There, a claimable task grants its
 * reward and rebuilds the grid. An unfinished task opens the screen where it can be advanced,
 * closing the hosting ActivePanel when needed. m_FirstUnCompleteTaskType is set during each
 * refresh and read by the click handler.
 */
using System;
using UnityEngine;
using PelviRio.UI;
using PelviRio;
using DG.Tweening;

namespace Garvibex.UI
{
	/// <summary>
	/// One grid entry: a task definition, the capped progress count, a reward state, and the click
	/// callback that OnClick forwards.
	/// </summary>
	public class DailyTaskItemData : System.IComparable, IDragItemData
	{
		private DailyTaskData m_Data;
		private int m_HadCount;
		private UIRewardType m_RewardType = UIRewardType.InProgress;
		private PelviRio.Callback<DailyTaskItemData> m_Callback;

		/// <summary>
		/// Progress is capped at NeedCount, so hadCount 7 with NeedCount 5 stores 5. The state is
		/// Complete if the reward was claimed, CanReward if the target is reached, and otherwise
		/// stays InProgress.
		/// </summary>
		public DailyTaskItemData(DailyTaskData data, int hadCount, bool hadComplete, PelviRio.Callback<DailyTaskItemData> callback)
		{
			m_Data = data;
			m_HadCount = hadCount > m_Data.NeedCount ? m_Data.NeedCount : hadCount;
			if (hadComplete)
			{
				m_RewardType = UIRewardType.Complete;
			}
			else if (hadCount >= m_Data.NeedCount)
			{
				m_RewardType = UIRewardType.CanReward;
			}

			m_Callback = callback;
		}

		public DailyTaskData Data
		{
			get { return m_Data; }
		}

		public int HadCount
		{
			get { return m_HadCount; }
		}

		public UIRewardType RewardType
		{
			get { return m_RewardType; }
		}

		public void OnClick()
		{
			if (m_Callback != null)
			{
				m_Callback(this);
			}
		}

		/// <summary>
		/// Orders by reward state first, then by Id, by packing both into one number; this holds
		/// while Ids stay below 1000000. Example: state value 1 with Id 5 gives 1000005, and state
		/// value 0 with Id 900 gives 900, so the second sorts first.
		/// </summary>
		public int CompareTo(object obj)
		{
			int result = 0;
			var data = obj as DailyTaskItemData;
			result = ((int) m_RewardType * 1000000 + m_Data.Id) -
			         ((int) data.m_RewardType * 1000000 + data.Data.Id);
			return result;
		}
	}

	public class DailyTaskPanel: UIPanelBase
	{
		public UGUI_Gird m_Gird;

		private ActivePanel m_Manager;
		/// <summary>
		/// The type of the first task in data order whose target is not reached; None when every
		/// task has reached its target.
		/// </summary>
		private DailyTaskType m_FirstUnCompleteTaskType = DailyTaskType.None;
		public void InitPanel(ActivePanel manager)
		{
			m_Manager = manager;
			RefreshGird();
		}

		/// <summary>
		/// The user data's time check runs before any counts are read.
		/// </summary>
		private void RefreshGird()
		{
			m_FirstUnCompleteTaskType = DailyTaskType.None;
			var datalist = DailyTaskDataManager.Instance.GetAllData();
			m_Gird.ClearData(true);
			int toadyComleteCount = 0;
			Singleton<UserDataManager>.Instance.UserInfoData.CheckTime();
			for (int i = 0; i < datalist.Count; i++)
			{

				int hadcount = Singleton<UserDataManager>.Instance.UserInfoData.GetDailyTaskCount(datalist[i].TaskType);
				bool hadComplete = Singleton<UserDataManager>.Instance.UserInfoData.IsDailyTaskRewardComplete(datalist[i].Id);
				// Only the first unfinished task is recorded, because the guard stops later
				// matches once the field leaves None.
				if (m_FirstUnCompleteTaskType == DailyTaskType.None && hadcount < datalist[i].NeedCount)
				{
					m_FirstUnCompleteTaskType = datalist[i].TaskType;
				}

				// A task counts as done for the day if its target is reached or its reward was
				// already claimed.
				if (hadcount >= datalist[i].NeedCount || hadComplete)
				{
					toadyComleteCount++;
				}

				// The "complete daily tasks" entry shows the running total of done tasks up to and
				// including itself in list order, not a stored count.
				if (datalist[i].TaskType == DailyTaskType.CompleteDailyTask)
				{
					hadcount = toadyComleteCount;
				}

				m_Gird.AddData(new DailyTaskItemData(datalist[i], hadcount, hadComplete, OnDailyTaskClick));
			}

			m_Gird.SortData();

			m_Gird.Validate();
		}

		/// <summary>
		/// Only CanReward and InProgress items react; Complete items only play the click sound.
		/// </summary>
		private void OnDailyTaskClick(DailyTaskItemData data)
		{
			Singleton<AudioManager>.Instance.PlayButtonClick();
			if (data.RewardType == UIRewardType.CanReward)
			{
				// The claim is recorded, the reward shown and added, then the grid rebuilt so this
				// item moves to Complete and re-sorts.
				Singleton<UserDataManager>.Instance.UserInfoData.GetDailyTaskReward(data.Data.Id);
				Singleton<GameUIManager>.Instance.OpenGetRewardPanel(data.Data.Reward, false);
				Singleton<UserDataManager>.Instance.AddItem(data.Data.Reward);
				RefreshGird();
			}
			else if (data.RewardType == UIRewardType.InProgress)
			{
				var type = data.Data.TaskType;
				// The meta task has no screen of its own, so it routes to the first unfinished
				// task found in the last refresh. If none exists the type is None and no case
				// matches.
				if (data.Data.TaskType == DailyTaskType.CompleteDailyTask)
				{
					type = m_FirstUnCompleteTaskType;
				}
				switch (type)
				{
						case DailyTaskType.NormalLevel:
						case DailyTaskType.HighLevel:
						CloseActivePanel();
						break;
						case DailyTaskType.CompleteDailyTask:
						
						break;
						case DailyTaskType.BuyCashItem:
						if (Singleton<GameUIManager>.Instance.OpenStorePanel(StoreType.Cash))
						{
							CloseActivePanel();
						}
						break;
						case DailyTaskType.CallDivCard:
						CloseActivePanel();
						if (Singleton<GameUIManager>.Instance.OpenDivinationPanel(null))
						{
							CloseActivePanel();
						}
						break;
						case DailyTaskType.GetMingFruit:
						CloseActivePanel();
						Singleton<GameUIManager>.Instance.OpenWorldTreePanel();
						break;
						case DailyTaskType.RequestEnergy:
						CloseActivePanel();
						Singleton<GameUIManager>.Instance.OpenFriendRequestPanel(NoticeType.RequestEnergyNotice);
						break;
						case DailyTaskType.Sign:
						if (m_Manager != null)
						{
							m_Manager.SelectSign();
						}
						break;
						case DailyTaskType.HeroLearn:
						if (Singleton<GameUIManager>.Instance.OpenLvUpSystemPanel(null))
						{
							CloseActivePanel();
						}
						break;
						case DailyTaskType.PlayWantedLevel:
						// The wanted screen opens only when the current level index meets the
						// unlock requirement; otherwise a formatted tip names the required level.
						var data1 = UnLockFuncDataManager.Instance.FindDataByType(UnLockFuncType.Wanted);
						if (Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex >= data1.NeedLevelIndex)
						{
							Singleton<GameUIManager>.Instance.OpenWantedPanel();
							CloseActivePanel();
						}
						else
						{
							string msg = string.Format(GameUtility.GetString(StringType.UnLockFuncCloseTip),
								data1.NeedLevelIndex);
							Singleton<GameUIManager>.Instance.ShowMessage(msg);
						}
						break;
				}
			}
		}


		/// <summary>
		/// Closes the hosting ActivePanel through its exit handler; does nothing when the panel was
		/// opened without one.
		/// </summary>
		private void CloseActivePanel()
		{
			if (m_Manager != null)
			{
				m_Manager.OnExitButtonClick();
			}
		}
	}
}

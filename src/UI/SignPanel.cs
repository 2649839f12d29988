/*
 * Daily sign-in panel with three time-slot rewards plus a monthly cumulative reward. The current
 * hour picks the active slot: before 12 the first, 12 to 17 the second, 18 and later the third.
 * RefershSign and OnRewardButtonClick use the same split. Claiming a slot can also grant the
 * smallest unclaimed monthly milestone. The panel then saves currency data, redraws itself through
 * InitPanel, and counts the Sign daily task.
 */
using System;
using System.Collections.Generic;
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
	public class SignPanel : MonoBehaviour
	{
		public Text m_TotalSignCount;
		public Text m_TotalSignText;
		public SignRewardPanel m_FirReward;
		public SignRewardPanel m_SecReward;
		public SignRewardPanel m_ThiReward;
		public GameObject m_CanGetButton;
		public GameObject m_HadGetButton;
		public List<PackageItem> m_TotalReward = new List<PackageItem>();
		public Text m_AllTotalGetText;

		public void InitPanel()
		{
			RefershSign();
			RefershTotalSign();
		}

		/// <summary>
		/// Earlier slots show HadGet or Pass. The current slot shows HadGet or CanGet. The claim
		/// button shows only when the current slot is still unclaimed. Nothing is drawn if there is
		/// no sign data for today.
		/// </summary>
		private void RefershSign()
		{
			DateTime now = Singleton<TimeManager>.Instance.GetTimeNow();
			var data = SignDataManager.Instance.GetTodaySigeData(now);
			if (data != null)
			{
				m_FirReward.Init(data.FirstReward);
				m_SecReward.Init(data.SecondReward);
				m_ThiReward.Init(data.ThirdReward);

				bool hadReward = false;
				// Before noon only the first slot's tip is set.
				if (now.Hour < 12)
				{
					if (Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(data.Id, SignType.First))
					{
						m_FirReward.ShowTip(SignState.HadGet);
					}
					else
					{
						m_FirReward.ShowTip(SignState.CanGet);
						hadReward = true;
					}
				}
				else if (now.Hour >= 12 && now.Hour < 18)
				{
					if (Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(data.Id, SignType.First))
					{
						m_FirReward.ShowTip(SignState.HadGet);
					}
					else
					{
						m_FirReward.ShowTip(SignState.Pass);
					}

					if (Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(data.Id, SignType.Second))
					{
						m_SecReward.ShowTip(SignState.HadGet);
					}
					else
					{
						m_SecReward.ShowTip(SignState.CanGet);
						hadReward = true;
					}
				}
				else if (now.Hour >= 18)
				{
					if (Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(data.Id, SignType.First))
					{
						m_FirReward.ShowTip(SignState.HadGet);
					}
					else
					{
						m_FirReward.ShowTip(SignState.Pass);
					}

					if (Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(data.Id, SignType.Second))
					{
						m_SecReward.ShowTip(SignState.HadGet);
					}
					else
					{
						m_SecReward.ShowTip(SignState.Pass);
					}

					if (Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(data.Id, SignType.Third))
					{
						m_ThiReward.ShowTip(SignState.HadGet);
					}
					else
					{
						m_ThiReward.ShowTip(SignState.CanGet);
						hadReward = true;
					}
				}

				m_CanGetButton.SetActive(hadReward);
				m_HadGetButton.SetActive(!hadReward);
			}
		}

		/// <summary>
		/// Shows this month's sign-in count and the rewards of the smallest unclaimed milestone.
		/// When no unclaimed milestone remains, every reward slot is hidden and m_AllTotalGetText
		/// is shown instead.
		/// </summary>
		private void RefershTotalSign()
		{
			DateTime now = Singleton<TimeManager>.Instance.GetTimeNow();
			var count = Singleton<UserDataManager>.Instance.UserCurrencyData.GetSignCountInMonth(now);
			var data = TotalSignDataManager.Instance.GetMinDataUnGet(now);
			m_TotalSignCount.text = count.ToString();
			if (data != null)
			{
				m_TotalSignText.text = string.Format("累计签到{0}天可获得", data.NeedCount);
				for (int i = 0; i < m_TotalReward.Count; i++)
				{
					if (i < data.Reward.Count)
					{
						m_TotalReward[i].gameObject.SetActive(true);
						m_TotalReward[i].InitItem(new PackageItemData(data.Reward[i],Singleton<GameUIManager>.Instance.OpenItemInfo, -1));
					}
					else
					{
						m_TotalReward[i].gameObject.SetActive(false);
					}
				}
				m_AllTotalGetText.enabled = false;
			}
			else
			{
				for (int i = 0; i < m_TotalReward.Count; i++)
				{
					m_TotalReward[i].gameObject.SetActive(false);
				}

				m_AllTotalGetText.enabled = true;
			}
		}

		/// <summary>
		/// Grants only the slot for the current hour, and only if it is unclaimed. A missed earlier
		/// slot can no longer be claimed here.
		/// </summary>
		public void OnRewardButtonClick()
		{
			Singleton<AudioManager>.Instance.PlayButtonClick();
			DateTime now = Singleton<TimeManager>.Instance.GetTimeNow();
			var data =  SignDataManager.Instance.GetTodaySigeData(now);
			if (data != null)
			{
				bool hadGet = false;
				if (now.Hour < 12)
				{
					if (!Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(data.Id, SignType.First))
					{
						Singleton<GameUIManager>.Instance.OpenGetRewardPanel(data.FirstReward, false);
						Singleton<UserDataManager>.Instance.AddItem(data.FirstReward);
						Singleton<UserDataManager>.Instance.UserCurrencyData.GetSignReward(data.Id, SignType.First);
						hadGet = true;
					}
				}
				else if (now.Hour >= 12 && now.Hour < 18)
				{
					if (!Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(data.Id,  SignType.Second))
					{
						Singleton<GameUIManager>.Instance.OpenGetRewardPanel(data.SecondReward, false);
						Singleton<UserDataManager>.Instance.AddItem(data.SecondReward);
						Singleton<UserDataManager>.Instance.UserCurrencyData.GetSignReward(data.Id, SignType.Second);
						hadGet = true;
					}
				}
				else if(now.Hour < 24)
				{
					if (!Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(data.Id, SignType.Third))
					{
						Singleton<GameUIManager>.Instance.OpenGetRewardPanel(data.ThirdReward, false);
						Singleton<UserDataManager>.Instance.AddItem(data.ThirdReward);
						Singleton<UserDataManager>.Instance.UserCurrencyData.GetSignReward(data.Id, SignType.Third);
						hadGet = true;
					}
				}

				// The monthly check runs after GetSignReward, so the claim just recorded can
				// already lift the count to a milestone. Example: with NeedCount 7 and the count
				// reaching 7, the milestone rewards are granted in the same tap.
				if (hadGet)
				{
					var totalsigncount = Singleton<UserDataManager>.Instance.UserCurrencyData.GetSignCountInMonth(now);
					var totalsigndata = TotalSignDataManager.Instance.GetMinDataUnGet(now);
					if (totalsigndata != null && totalsigncount >= totalsigndata.NeedCount)
					{
						if (!Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(totalsigndata.Id, SignType.Total))
						{
							// Each milestone reward is added one by one, then shown together in a
							// single reward panel.
							for (int i = 0; i < totalsigndata.Reward.Count; i++)
							{
								Singleton<UserDataManager>.Instance.AddItem(totalsigndata.Reward[i]);
							}
							Singleton<GameUIManager>.Instance.OpenGetRewardPanel(totalsigndata.Reward, false);
							Singleton<UserDataManager>.Instance.UserCurrencyData.GetSignReward(totalsigndata.Id, SignType.Total);
						}
					}

					// Saving happens once, after both the slot claim and any milestone claim.
					Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
					InitPanel();
					Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.Sign);
					Singleton<UserDataManager>.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.Sign,true);
				}
			}
		}
	}
}

/*
 * Singleton over the loaded reward rows. It builds one UserCharRewardData entry per quest group,
 * using UserDataManager's record of which rewards have been claimed, and reports whether any
 * single reward can currently be claimed.
 */
using System;
using System.Collections.Generic;
using PelviRio;
using Garvibex.UI;

namespace Garvibex
{
	public class CharRewardDataManager : GameDataBase<CharRewardData>
	{
		private static CharRewardDataManager m_Instance = new CharRewardDataManager();

		private CharRewardDataManager ()
		{
		}

		/// <summary>
		/// 获取所有的奖励
		/// </summary>
		/// <returns>The all reward data.</returns>
		public List<UserCharRewardData> GetAllRewardData ()
		{
			List<UserCharRewardData> ret = new List<UserCharRewardData> ();
			Dictionary<int, UserCharRewardData> groupRewardData = new Dictionary<int, UserCharRewardData> ();
			// Keeps one entry per QuestGroupIndex: the first row seen for a group seeds it, and
			// later rows may replace it.
			foreach (KeyValuePair<int, CSVData> val in m_DataList) {
				CharRewardData data = (CharRewardData)val.Value;
				if (groupRewardData.ContainsKey (data.QuestGroupIndex)) {
					UserCharRewardData guideData = groupRewardData [data.QuestGroupIndex];
					// A lower id wins if it is unclaimed, and a higher id wins if the current one
					// is claimed. Visiting ids 1 (claimed), 2 and 3 of one group in that order
					// moves from 1 to 2, then keeps 2; with all three claimed it ends on 3.
					if (data.Id < guideData.Data.Id && !UserDataManager.Instance.UserCurrencyData.IsCharRewardHadGet (data.Id)) {
						guideData.Data = data;
					} else if (data.Id > guideData.Data.Id && UserDataManager.Instance.UserCurrencyData.IsCharRewardHadGet (guideData.Data.Id)) {
						guideData.Data = data;
					}
				} else {
					groupRewardData [data.QuestGroupIndex] = new UserCharRewardData (data);
				}
			}

			foreach (KeyValuePair<int, UserCharRewardData> val in groupRewardData) {
				ret.Add (val.Value);
				// RefreshType runs only after all replacements are done, so each entry's type
				// matches the final Data of its group.
				val.Value.RefreshType ();
			}

			return ret;
		}

		/// <summary>
		/// 是否任何任务可以领取
		/// </summary>
		/// <returns><c>true</c> if this instance is any reward can get; otherwise, <c>false</c>.</returns>
		public bool IsAnyRewardCanGet ()
		{
			bool ret = false;
			// Checks every unclaimed row, not just the group heads, and stops at the first one
			// whose refreshed type is CanReward.
			foreach (KeyValuePair<int, CSVData> val in m_DataList) {
				CharRewardData data = (CharRewardData)val.Value;
				if (!UserDataManager.Instance.UserCurrencyData.IsCharRewardHadGet (data.Id)) {
					UserCharRewardData guideData = new UserCharRewardData (data);
					guideData.RefreshType ();
					if (guideData.Type == UIRewardType.CanReward) {
						ret = true;
						break;
					}
				}
			}

			return ret;
		}


		public static CharRewardDataManager Instance {
			get { return CharRewardDataManager.m_Instance; }
		}


	}
}

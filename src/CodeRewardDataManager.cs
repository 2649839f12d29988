/*
 * Singleton that finds a CodeRewardData row by its code string.
 */
using System.Collections.Generic;

namespace Garvibex
{
	public class CodeRewardDataManager : GameDataBase<CodeRewardData>
	{
		private static CodeRewardDataManager m_Instance = new CodeRewardDataManager ();

		private CodeRewardDataManager ()
		{
		}

		/// <summary>
		/// 根据code获取奖励数据
		/// </summary>
		/// <returns>The code.</returns>
		public CodeRewardData GetRewardDataByCode (string code)
		{
			// A linear scan that returns the first row whose Code equals code under an ordinal,
			// case-sensitive comparison, and null when none matches.
			CodeRewardData data = null;

			foreach (KeyValuePair<int, CSVData> val in m_DataList) {
				CodeRewardData item = (CodeRewardData)val.Value;
				if (item.Code == code) {
					data = item;
					break;
				}
			}

			return data;
		}

		public static CodeRewardDataManager Instance {
			get { return CodeRewardDataManager.m_Instance; }
		}
	}
}

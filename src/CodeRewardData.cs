/*
 * A row pairing a code string with a list of reward items, both read after the id.
 * CodeRewardDataManager searches these rows by Code.
 */
using System.Collections.Generic;

namespace Garvibex
{
	public class CodeRewardData :CSVData
	{
		string m_Code;
		List<UserItemData> m_Reward = new List<UserItemData>();

		public string Code
		{
			get { return m_Code;}
		}

		public List<UserItemData> Reward
		{
			get { return m_Reward;}
		}

		public override bool ParseCSV (string[] ItemData)
		{
			bool ret = true;
			CSVUtility u = new CSVUtility (ItemData);
			m_Id = u.GetInt;
			m_Code = u.GetString;
			m_Reward = u.GetListT<UserItemData> ();
			return ret;
		}
	}
}

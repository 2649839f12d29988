/*
 * One row of the character quest reward table: a quest group, a type with two arguments, one
 * reward item, and a name and description. CharRewardDataManager groups these rows by
 * QuestGroupIndex.
 */
using System;
using PelviRio;

namespace Garvibex
{
	public class CharRewardData :CSVData
	{
		int m_QuestGroupIndex;
		CharQuestType m_Type;
		int m_TypeArg1;
		int m_TypeArg2;
		UserItemData m_Reward;
		string m_QuestName;
		string m_QuestDes;

		public int QuestGroupIndex {
			get { return m_QuestGroupIndex; }
		}

		public CharQuestType Type {
			get { return m_Type; }
		}

		public int TypeArg1 {
			get { return m_TypeArg1; }
		}

		public int TypeArg2 {
			get { return m_TypeArg2; }
		}

		public UserItemData Reward {
			get { return m_Reward; }
		}

		public string QuestName {
			get { return m_QuestName; }
		}

		public string QuestDes {
			get { return m_QuestDes; }
		}

		/// <summary>
		/// Columns are read in a fixed order: id, group, type number cast to CharQuestType, two
		/// arguments, reward, name, description. A number outside the enum still casts without
		/// error.
		/// </summary>
		public override bool ParseCSV (string[] ItemData)
		{
			bool ret = true;
			CSVUtility u = new CSVUtility (ItemData);
			m_Id = u.GetInt;
			m_QuestGroupIndex = u.GetInt;
			m_Type = (CharQuestType)u.GetInt;
			m_TypeArg1 = u.GetInt;
			m_TypeArg2 = u.GetInt;
			m_Reward = u.GetT<UserItemData> ();
			m_QuestName = u.GetString;
			m_QuestDes = u.GetString;
			return ret;
		}
	}
}

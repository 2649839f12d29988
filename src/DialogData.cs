/*
 * A dialog row that stores text lines and sound names, matched to each other by position.
 */
using System.Collections.Generic;
using PelviRio;

namespace Garvibex
{
	public class DialogData : CSVData
	{
		List<string> m_DialogString = new List<string>();
		List<string> m_DialogSound = new List<string>();


		public List<string> DialogString
		{
			get{return m_DialogString;}
		}

		public List<string> DialogSound
		{
			get{return m_DialogSound;}
		}

		public override bool ParseCSV (string[] ItemData)
		{
			bool ret = true;
			CSVUtility u = new CSVUtility (ItemData);
			m_Id = u.GetInt;

			// This column holds string table ids, and each is resolved to EngStr at parse time.
			// StringDataManager must therefore be loaded before this table, or each line comes
			// from a default-constructed entry.
			List<int> strIdlist = u.GetIntList;

			m_DialogString = new List<string>();

			for(int i = 0; i < strIdlist.Count;i ++)
			{
				m_DialogString.Add(StringDataManager.Instance.GetSafeData(strIdlist[i]).EngStr);
			}

			m_DialogSound = u.GetStringList;

			return ret;
		}
	}

}

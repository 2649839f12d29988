/*
 * Singleton over the loaded CharacterData rows.
 */
using System.Collections.Generic;

namespace Garvibex
{
	public class CharacterDataManager : GameDataBase<CharacterData>
	{
		private static CharacterDataManager m_Instance = new CharacterDataManager ();

		private CharacterDataManager ()
		{
		}

		/// <summary>
		/// 获取所有的可以使用的character
		/// </summary>
		/// <returns>The all can use character.</returns>
		public List<int> GetAllCanUseCharacter ()
		{
			// Collects the table keys of rows whose Hp is exactly zero, in dictionary enumeration
			// order, and returns an empty list if there are none.
			List<int> ret = new List<int> ();
			foreach (KeyValuePair<int, CSVData> val in m_DataList) {
				CharacterData data = (CharacterData)val.Value;
				if (data.Hp == 0) {
					ret.Add (val.Key);
				}
			}
			return ret;
		}

		public static CharacterDataManager Instance {
			get { return CharacterDataManager.m_Instance; }
		}
	}
}

/*
 * Singleton that maps a purchase product name back to its energy level row.
 */
using System.Collections.Generic;

namespace Garvibex
{
	public class EnergyLvDataManager : GameDataBase<EnergyLvData>
	{
		private static EnergyLvDataManager m_Instance = new EnergyLvDataManager ();

		private EnergyLvDataManager ()
		{
		}


		/// <summary>
		/// 根据产品名称获取体力等级数据
		/// </summary>
		/// <returns>The lv data by product M.</returns>
		/// <param name="ProductName">Product name.</param>
		public EnergyLvData GetLvDataByProductName (string ProductName)
		{
			// Returns the first row, in dictionary order, whose unlock type is RMB and whose
			// RMBProductId equals ProductName. Rows of other unlock types never match, even with
			// the same id string, and the result is null when nothing matches.
			EnergyLvData ret = null;
			foreach (KeyValuePair<int, CSVData> val in m_DataList) {
				EnergyLvData data = (EnergyLvData)val.Value;
				if (data.UnLockType == UnLockEnergyLvType.RMB && data.RMBProductId == ProductName) {
					ret = data;
					break;
				}
			}

			return ret;
		}


		public static EnergyLvDataManager Instance {
			get { return EnergyLvDataManager.m_Instance; }
		}
	}
}

/*
 * One energy level row: maximum energy, unlock type, unlock value and a product id, read in that
 * order after the id. EnergyLvDataManager matches the product id only when the unlock type is RMB.
 */
namespace Garvibex
{
	public class EnergyLvData : CSVData
	{
		int m_MaxEnergy;
		UnLockEnergyLvType m_UnLockType;
		int m_UnLockValue;
		string m_RMBProductId;

		public int MaxEnergy {
			get { return m_MaxEnergy; }
		}

		public UnLockEnergyLvType UnLockType {
			get { return m_UnLockType; }
		}

		public int UnLockValue {
			get { return m_UnLockValue; }
		}

		public string RMBProductId {
			get { return m_RMBProductId; }
		}

		public override bool ParseCSV (string[] ItemData)
		{
			bool ret = true;
			CSVUtility u = new CSVUtility (ItemData);
			m_Id = u.GetInt;
			m_MaxEnergy = u.GetInt;
			m_UnLockType = (UnLockEnergyLvType)u.GetInt;
			m_UnLockValue = u.GetInt;
			m_RMBProductId = u.GetString;
			return ret;
		}
	}
}

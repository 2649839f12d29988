/*
 * One daily task row: a DailyTaskType, a description, the count needed and a single reward item.
 */
using UnityEngine;

namespace Garvibex
{
    public class DailyTaskData : CSVData
    {
		DailyTaskType m_TaskType;
        string m_TaskDes;
        int m_NeedCount;
        UserItemData m_Reward;

		public DailyTaskType TaskType
		{
			get{ return m_TaskType;}
		}

        public string TaskDes
        {
            get { return m_TaskDes; }
        }

        public int NeedCount
        {
            get { return m_NeedCount; }
        }

        public UserItemData Reward
        {
            get { return m_Reward; }
        }

        /// <summary>
        /// Column order is id, task type number cast to DailyTaskType, description, needed count,
        /// then the reward item parsed by GetT.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;
            CSVUtility u = new CSVUtility(ItemData);

            m_Id = u.GetInt;
			m_TaskType = (DailyTaskType)u.GetInt;
            m_TaskDes = u.GetString;
            m_NeedCount = u.GetInt;
            m_Reward = u.GetT<UserItemData>();

            return ret;
        }
    }

}

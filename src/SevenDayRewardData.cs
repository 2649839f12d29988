using System.Collections.Generic;

namespace Garvibex
{
    /// <summary>
    /// One seven-day login row: the day (the id, 1 to 7) and its items (itemId"count|...).
    /// </summary>
    public class SevenDayRewardData : CSVData
    {
        private List<UserItemData> m_Reward = new List<UserItemData>();

        public List<UserItemData> Reward { get { return m_Reward; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_Reward = csv.GetListT<UserItemData>();
            return ret;
        }
    }
}

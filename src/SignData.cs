/*
 * Reads a sign-in table row in a fixed column order: the id, the day, then the three window
 * rewards, each cell turned into a UserItemData by CSVUtility.
 */
using System;

namespace Garvibex
{
    /// <summary>
    /// One daily sign-in row: its day (yyyy-MM-dd) and the rewards of the morning (0-12 h),
    /// afternoon (12-18 h) and evening (18-24 h) windows.
    /// </summary>
    public class SignData : CSVData
    {
        private DateTime m_DateTime;
        /// <summary>
        /// These empty defaults stand until ParseCSV assigns the parsed rewards.
        /// </summary>
        private UserItemData m_FirstReward = new UserItemData();
        private UserItemData m_SecondReward = new UserItemData();
        private UserItemData m_ThirdReward = new UserItemData();

        public DateTime DateTime { get { return m_DateTime; } }
        public UserItemData FirstReward { get { return m_FirstReward; } }
        public UserItemData SecondReward { get { return m_SecondReward; } }
        public UserItemData ThirdReward { get { return m_ThirdReward; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            // Only the date part counts, because SignDataManager.GetTodaySigeData matches rows on
            // DateTime.Date.
            m_DateTime = csv.GetDateTime("yyyy-MM-dd");
            // Columns are read in order, so the three reward cells must follow the date.
            m_FirstReward = csv.GetT<UserItemData>();
            m_SecondReward = csv.GetT<UserItemData>();
            m_ThirdReward = csv.GetT<UserItemData>();
            return ret;
        }
    }
}

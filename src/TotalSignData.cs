/*
 * One cumulative sign-in reward row: an id, the month it belongs to, the count needed and a list
 * of reward items. TotalSignDataManager filters these rows by month, by claim state and by this
 * count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex
{
    #region SignData

    public class TotalSignData : CSVData
    {
        private DateTime                    m_DateTime;
        private int                         m_NeedCount;
        private List<UserItemData>        m_Reward = new List<UserItemData>();

        public DateTime DateTime { get { return m_DateTime; } }
        public int NeedCount { get { return m_NeedCount; } }
        public List<UserItemData> Reward { get { return m_Reward; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool bResult = true;

            CSVUtility CSVUtility = new CSVUtility(ItemData);

            m_Id = CSVUtility.GetInt;
            // The column uses a year-month pattern; the manager compares only the month against
            // the given date.
            m_DateTime = CSVUtility.GetDateTime("yyyy-MM");
            m_NeedCount = CSVUtility.GetInt;
            m_Reward = CSVUtility.GetListT<UserItemData>();

            return bResult;
        }
    }

    #endregion
}

/*
 * Represents one cash-store offer parsed from CSV: item id, count, price, an optional show date
 * and a purchase cap. The cap also seeds CanBuyCount, the only writable property.
 * StoreCashDataManager lowers CanBuyCount by the player's recorded count when it builds the daily
 * list.
 */
using System;
using UnityEngine;

namespace Garvibex
{
    public class StoreCashData : CSVData
    {
        private int                         m_ItemId;
        private int                         m_Count;
        private int                         m_Price;
        private string                      m_ShowDateStr;
        private int                         m_CanBuyMaxCount;        

        private DateTime                    m_ShowDate;
        private int                         m_CanBuyCount;

        public int          ItemId { get { return m_ItemId; } }
        public int          Count { get { return m_Count; } }
        public int          Price { get { return m_Price; } }
        public string       ShowDataStr { get { return m_ShowDateStr; } }
        public int          CanBuyMaxCount { get { return m_CanBuyMaxCount; } }
        public DateTime     ShowDate { get { return m_ShowDate; } }
        public int          CanBuyCount { get { return m_CanBuyCount; } set { m_CanBuyCount = value; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool bResult = true;

            CSVUtility CSVUtility = new CSVUtility(ItemData);
            m_Id = CSVUtility.GetInt;
            m_ItemId = CSVUtility.GetInt;
            m_Count = CSVUtility.GetInt;
            m_Price = CSVUtility.GetInt;
            m_ShowDateStr = CSVUtility.GetString;
            // An empty date column skips parsing, so ShowDate keeps default(DateTime) instead of
            // ParseExact throwing on an empty string.
            if(!String.IsNullOrEmpty(m_ShowDateStr))
            {
                // The text must be a four-digit year, a two-digit month and a two-digit day
                // separated by hyphens; any other shape makes ParseExact throw.
                m_ShowDate = DateTime.ParseExact(m_ShowDateStr, "yyyy-MM-dd", System.Globalization.CultureInfo.CurrentCulture);
            }
            m_CanBuyMaxCount = CSVUtility.GetInt;
            // CanBuyCount starts at the full cap here; purchases are subtracted later by the
            // manager.
            m_CanBuyCount = m_CanBuyMaxCount;

            return bResult;
        }
    }
}

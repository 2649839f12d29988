/*
 * Represents one item-store row with an optional sale window and a discount rate read from CSV.
 * Parsing turns the start and end strings into DateTime values and puts the discount fields in
 * their undiscounted state. StoreItemDataManager later overwrites IsInDisCount, DisCountPrice and
 * RealDisCountStr through their setters each time it checks for an event or an open window.
 */
using System;
using UnityEngine;

namespace Garvibex
{
    public class StoreItemData : CSVData
    {               
        
        private int                         m_ItemId;               
        private int                         m_Count;                
        private int                         m_Price;                
        private string                      m_StartTime;            
        private string                      m_EndTime;              
        /// <summary>
        /// Rate in tenths of the price: the manager multiplies Price by DisCount * 0.1, so 8 means
        /// 80 percent of the price.
        /// </summary>
        private int                         m_DisCount;             
        private string                      m_DisCountStr;

        //临时
        private bool                        m_IsInDisCount;
        private DateTime                    m_StartDateTime;
        private DateTime                    m_EndDateTime;

        /// <summary>
        /// Price to show while IsInDisCount is set.
        /// </summary>
        private int                         m_DisCountPrice;
        private string                      m_RealDisCountStr;

        public int      ItemId { get { return m_ItemId; } }
        public int      Count { get { return m_Count; } }
        public int      Price { get { return m_Price; } }
        public string   StartTime { get { return m_StartTime; } }
        public string   EndTime { get { return m_EndTime; } }
        public int      DisCount { get { return m_DisCount; } }
        public string   DisCountStr { get { return m_DisCountStr; } }
        
        public bool     IsInDisCount { get { return m_IsInDisCount; } set { m_IsInDisCount = value; } }
        public DateTime StartDateTime { get { return m_StartDateTime; } }
        public DateTime EndDateTime { get { return m_EndDateTime; } }
        public int DisCountPrice { get { return m_DisCountPrice; } set { m_DisCountPrice = value; } }
        public string RealDisCountStr { get { return m_RealDisCountStr; } set { m_RealDisCountStr = value; } }


        public override bool ParseCSV(string[] ItemData)
        {
            bool bResult = true;

            CSVUtility CSVUtility = new CSVUtility(ItemData);
            m_Id = CSVUtility.GetInt;
            m_ItemId = CSVUtility.GetInt;
            m_Count = CSVUtility.GetInt;
            m_Price = CSVUtility.GetInt;
            m_StartTime = CSVUtility.GetString;
            m_EndTime = CSVUtility.GetString;
            m_DisCount = CSVUtility.GetInt;
            m_DisCountStr = CSVUtility.GetString;
            // Cleared on every parse; only the manager turns it on.
            m_IsInDisCount = false;
            if (!string.IsNullOrEmpty(m_StartTime))
            {
                // Both times use a year-month-day-hour pattern. An empty column leaves the
                // DateTime at its default, and a malformed one makes ParseExact throw.
                m_StartDateTime = DateTime.ParseExact(m_StartTime, "yyyy-MM-dd HH", System.Globalization.CultureInfo.CurrentCulture);
            }
            if (!string.IsNullOrEmpty(m_EndTime))
            {
                m_EndDateTime = DateTime.ParseExact(m_EndTime, "yyyy-MM-dd HH", System.Globalization.CultureInfo.CurrentCulture);
            }
            // Seeding the discounted price with the full price means DisCountPrice is a usable
            // price even before any discount check runs.
            m_DisCountPrice = m_Price;
            return bResult;
        }
    }
}

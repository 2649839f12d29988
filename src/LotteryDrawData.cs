/*
 * Reads one lottery row in column order (id, item id, count, RealPercent, then the level tiers)
 * and exposes each value through a read-only property.
 */
using System.Collections.Generic;

namespace Garvibex
{
    /// <summary>
    /// One lottery row: the item and count drawn, its weight, and per level tier the percent
    /// (LevelNeed"Percent|LevelNeed"Percent).
    /// </summary>
    public class LotteryDrawData : CSVData
    {
        private int m_ItemId;
        private int m_Count;
        private int m_RealPercent;
        private List<LevelPercent> m_LevelPercent = new List<LevelPercent>();

        public int ItemId { get { return m_ItemId; } }
        public int Count { get { return m_Count; } }
        public int RealPercent { get { return m_RealPercent; } }
        public List<LevelPercent> LevelPercent { get { return m_LevelPercent; } }

        public override bool ParseCSV(string[] ItemData)
        {
            // ret is never set to false, so every row reports success.
            bool ret = true;
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_ItemId = csv.GetInt;
            m_Count = csv.GetInt;
            m_RealPercent = csv.GetInt;
            // Replaces the initial empty list with the list that CSVUtility returns for this row.
            m_LevelPercent = csv.GetListT<LevelPercent>();
            return ret;
        }
    }
}

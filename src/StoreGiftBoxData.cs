/*
 * Represents one gift-box store row, read from CSV as an id, an item id and a price in that column
 * order. The fields are read-only once parsed.
 */
using UnityEngine;

namespace Garvibex
{
    public class StoreGiftBoxData : CSVData
    {
        private int                         m_ItemId;
        private int                         m_Price;

        public int ItemId { get { return m_ItemId; } }
        public int Price { get { return m_Price; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool bResult = true;

            CSVUtility CSVUtility = new CSVUtility(ItemData);
            m_Id = CSVUtility.GetInt;
            m_ItemId = CSVUtility.GetInt;
            m_Price = CSVUtility.GetInt;

            return bResult;
        }
    }
}

/*
 * Represents one coin pack parsed from CSV: icon name, coin count, price, store product name and
 * two gift amounts. Price is the only writable property, so callers can change it after loading.
 * StoreCoinDataManager finds rows by ProductName.
 */
using UnityEngine;

namespace Garvibex
{
    public class StoreCoinData : CSVData
    {
        private string                      m_Icon;
        private int                         m_Count;
        private int                         m_Price;
        private string                      m_ProductName;
        private int                         m_FirstGift;
        private int                         m_NormalGift;

        public string       Icon { get { return m_Icon; } }
        public int          Count { get { return m_Count; } }
        public int          Price { get { return m_Price; } set { m_Price = value; } }
        public string       ProductName { get { return m_ProductName; } }
        public int          FirstGift { get { return m_FirstGift; } }
        public int          NormalGift { get { return m_NormalGift; } }        

        public override bool ParseCSV(string[] ItemData)
        {
            bool bResult = true;

            CSVUtility CSVUtility = new CSVUtility(ItemData);
            // Columns are read in this fixed order through one CSVUtility, id first. Reordering
            // these lines changes which column feeds which field.
            m_Id = CSVUtility.GetInt;
            m_Icon = CSVUtility.GetString;
            m_Count = CSVUtility.GetInt;
            m_Price = CSVUtility.GetInt;
            m_ProductName = CSVUtility.GetString;
            m_FirstGift = CSVUtility.GetInt;
            m_NormalGift = CSVUtility.GetInt;

            return bResult;
        }
    }
}

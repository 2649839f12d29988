/*
 * Holds one app-store product row parsed from CSV: a title, a description, an integer price and a
 * product name. ParseCSV fills the fields, and they are exposed through read-only properties.
 */
using UnityEngine;

namespace Garvibex
{
    public class AppStoreProductData : CSVData
    {
        private string                      m_Title;
        private string                      m_Description;
        private int                         m_Price;
        private string                      m_ProductName;

        public string       Title { get { return m_Title; } }
        public string       Description { get { return m_Description; } }
        public int          Price { get { return m_Price; } }
        public string       ProductName { get { return m_ProductName; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool bResult = true;

            // Columns are read one after another through a single CSVUtility, starting with the
            // title. The order of these assignments therefore has to match the column order.
            CSVUtility CSVUtility = new CSVUtility(ItemData);
            m_Title = CSVUtility.GetString;
            m_Description = CSVUtility.GetString;
            m_Price = CSVUtility.GetInt;
            m_ProductName = CSVUtility.GetString;

            return bResult;
        }
    }
}

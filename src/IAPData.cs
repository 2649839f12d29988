/*
 * Holds one row of the in-app purchase table. ParseCSV reads, in column order: id, store product
 * name, integer price, purchase type (IAPType from an int), display name and description.
 * IAPDataManager matches a purchase to its row by ProductName.
 */
namespace Garvibex
{
    public class IAPData : CSVData
    {
        private string m_ProductName;
        private int m_Price;
        private IAPType m_IAPType;
        private string m_Name;
        private string m_Des;
        public IAPData()
        {

        }
        public string ProductName
        {
            get { return m_ProductName; }
        }
        public int Price
        {
            get { return m_Price; }
        }
        public IAPType IAPType
        {
            get { return m_IAPType; }
        }
        public string Name
        {
            get { return m_Name; }
        }
        public string Des
        {
            get { return m_Des; }
        }
        public override bool ParseCSV(string[] ItemData)
        {
            bool ok = true;
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_ProductName = csv.GetString;
            m_Price = csv.GetInt;
            m_IAPType = (IAPType)csv.GetInt;
            m_Name = csv.GetString;
            m_Des = csv.GetString;
            return ok;
        }
    }
}

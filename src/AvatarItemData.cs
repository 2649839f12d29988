namespace Garvibex
{
    /// <summary>
    /// One avatar item row: the prefab a worn item shows.
    /// </summary>
    public class AvatarItemData : CSVData
    {
        private string m_ItemObjectName = string.Empty;

        public string ItemObjectName { get { return m_ItemObjectName; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_ItemObjectName = csv.GetString;
            return ret;
        }
    }
}

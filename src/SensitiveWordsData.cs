namespace Garvibex
{
    /// <summary>
    /// One sensitive word row. Nothing reads a column past the id yet.
    /// </summary>
    public class SensitiveWordsData : CSVData
    {
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            return ret;
        }
    }
}

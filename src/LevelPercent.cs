namespace Garvibex
{
    /// <summary>
    /// One level tier of a lottery row: from LevelNeed on, the item is drawn at Percent.
    /// </summary>
    public class LevelPercent : CSVData
    {
        private int m_LevelNeed;
        private int m_Percent;

        public int LevelNeed { get { return m_LevelNeed; } }
        public int Percent { get { return m_Percent; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;
            CSVUtility csv = new CSVUtility(ItemData);
            m_LevelNeed = csv.GetInt;
            m_Percent = csv.GetInt;
            return ret;
        }
    }
}

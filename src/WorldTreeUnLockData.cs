namespace Garvibex
{
    /// <summary>
    /// One world tree position row: the level index that unlocks the position.
    /// </summary>
    public class WorldTreeUnLockData : CSVData
    {
        private int m_UnLockLevel;

        public int UnLockLevel { get { return m_UnLockLevel; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_UnLockLevel = csv.GetInt;
            return ret;
        }
    }
}

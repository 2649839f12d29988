namespace Garvibex
{
    /// <summary>
    /// One battle buff row. Time is the number of turns the buff lasts; 0 means it never counts
    /// down.
    /// </summary>
    public class BattleBuffData : CSVData
    {
        private BattleBuffType m_Type;
        private int m_Time;

        public BattleBuffType Type { get { return m_Type; } }
        public int Time { get { return m_Time; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_Type = (BattleBuffType)csv.GetInt;
            m_Time = csv.GetInt;
            return ret;
        }
    }
}

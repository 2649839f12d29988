using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// What a special block destroys when it goes off: the shape and its size argument.
    /// Columns: Id, Description, ExplodeType, ExplodeArg1.
    /// </summary>
    public class CoreExplodeData : CSVData
    {
        string m_description;
        FindBlockMethods m_explodeType = FindBlockMethods.None;
        int m_explodeArg1;

        public FindBlockMethods ExplodeType
        {
            get { return m_explodeType; }
            set { m_explodeType = value; }
        }

        public int ExplodeArg1
        {
            get { return m_explodeArg1; }
            set { m_explodeArg1 = value; }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_description = csv.GetString;
            m_explodeType = (FindBlockMethods)csv.GetInt;
            m_explodeArg1 = csv.GetInt;
            return true;
        }

        public void CopyDataFrom(CoreExplodeData data)
        {
            m_Id = data.Id;
            m_explodeType = data.ExplodeType;
            m_explodeArg1 = data.ExplodeArg1;
        }
    }
}

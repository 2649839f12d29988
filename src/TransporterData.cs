using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// A transporter end; In_n and Out_n share Index n. Columns: Id, Description, Index.
    /// </summary>
    public class TransporterData : CSVData
    {
        string m_description;
        int m_index;

        public int Index
        {
            get { return m_index; }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_description = csv.GetString;
            m_index = csv.GetInt;
            return true;
        }
    }
}

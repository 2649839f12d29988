using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// A multi-cell special block and the score it gives when collected.
    /// Columns: Id, Description, Score, Name (its sprite).
    /// </summary>
    public class CoreBlockSpecialData : CSVData
    {
        string m_description;
        int m_score;
        string m_name;

        public int Score
        {
            get { return m_score; }
        }

        public string Name
        {
            get { return m_name; }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_description = csv.GetString;
            m_score = csv.GetInt;
            m_name = csv.GetString;
            return true;
        }
    }
}

using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// How a block moves: whether it can be swapped and whether it falls.
    /// Columns: Id, Description, Switch, Fall.
    /// </summary>
    public class CoreMoveData : CSVData
    {
        string m_description;
        bool m_switch;
        bool m_fall;

        public bool Switch
        {
            get { return m_switch; }
        }

        public bool Fall
        {
            get { return m_fall; }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_description = csv.GetString;
            m_switch = csv.GetBool;
            m_fall = csv.GetBool;
            return true;
        }

        public void CopyDataFrom(CoreMoveData data)
        {
            m_Id = data.Id;
            m_switch = data.Switch;
            m_fall = data.Fall;
        }
    }
}

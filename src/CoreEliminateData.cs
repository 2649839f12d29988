/*
 * Holds one parsed row of elimination rules. ParseCSV reads the columns in fixed order through a
 * single CSVUtility cursor. CopyDataFrom copies another row's values into this one, so its life
 * and recovery countdown can then be changed through their setters while the row it was copied
 * from stays as it was.
 */
using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// How a block or tile is removed. EliminateArg1 is its life (layers); a negative life never
    /// runs out. Id 0 means no elimination rule.
    /// Columns: Id, Description, EliminateType, EliminateArg1, RecoverCD, CanEliminateBySkill.
    /// </summary>
    public class CoreEliminateData : CSVData
    {
        string m_description;
        CoreEliminateType m_eliminateType = CoreEliminateType.None;
        int m_eliminateArg1;
        int m_recoverCD;
        bool m_canEliminateBySkill;

        public CoreEliminateType EliminateType
        {
            get { return m_eliminateType; }
        }

        public int EliminateArg1
        {
            get { return m_eliminateArg1; }
            set { m_eliminateArg1 = value; }
        }

        public int RecoverCD
        {
            get { return m_recoverCD; }
            set { m_recoverCD = value; }
        }

        public bool CanEliminateBySkill
        {
            get { return m_canEliminateBySkill; }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_description = csv.GetString;
            // The integer is cast with no range check, so a value that is not one of
            // CoreEliminateType's members is kept as it is.
            m_eliminateType = (CoreEliminateType)csv.GetInt;
            m_eliminateArg1 = csv.GetInt;
            m_recoverCD = csv.GetInt;
            m_canEliminateBySkill = csv.GetBool;
            return true;
        }

        /// <summary>
        /// Copies every parsed field except the description, which keeps whatever this instance
        /// already had.
        /// </summary>
        public void CopyDataFrom(CoreEliminateData data)
        {
            m_Id = data.Id;
            m_eliminateType = data.EliminateType;
            m_eliminateArg1 = data.EliminateArg1;
            m_recoverCD = data.RecoverCD;
            m_canEliminateBySkill = data.CanEliminateBySkill;
        }
    }
}

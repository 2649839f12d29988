/*
 * Reads one row of the skill table into its fields, one column per read in the order the reads are
 * made: id, type, two type arguments, passive skill, trigger type, trigger value, trigger delay
 * step, then the action id. The properties only expose what ParseCSV stored.
 */
namespace Garvibex
{
    /// <summary>
    /// One skill row. The action column is resolved through SkillActionDataManager, so that table
    /// must be loaded first; an unknown action id gives an empty action.
    /// </summary>
    public class SkillData : CSVData
    {
        private SkillType m_Type;
        private int m_TypeArg1;
        private int m_TypeArg2;
        private int m_PassiveSkill;
        private SkillTriggerType m_TriggerType;
        private int m_TriggerValue;
        private int m_TriggerDelayStep;
        /// <summary>
        /// Starts as a new SkillActionData so SkillAction is not null before ParseCSV runs;
        /// ParseCSV replaces it with what GetSafeData returns.
        /// </summary>
        private SkillActionData m_SkillAction = new SkillActionData();

        public SkillType Type { get { return m_Type; } }
        public int TypeArg1 { get { return m_TypeArg1; } }
        public int TypeArg2 { get { return m_TypeArg2; } }
        public int PassiveSkill { get { return m_PassiveSkill; } }
        public SkillTriggerType TriggerType { get { return m_TriggerType; } }
        public int TriggerValue { get { return m_TriggerValue; } }
        public int TriggerDelayStep { get { return m_TriggerDelayStep; } }
        public SkillActionData SkillAction { get { return m_SkillAction; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;
            CSVUtility csv = new CSVUtility(ItemData);
            // Each read takes the next column, so moving or dropping one line shifts every later
            // field onto the wrong column.
            m_Id = csv.GetInt;
            // The type and trigger columns are cast straight to their enums with no range check,
            // so a number outside the enum is kept as it is.
            m_Type = (SkillType)csv.GetInt;
            m_TypeArg1 = csv.GetInt;
            m_TypeArg2 = csv.GetInt;
            m_PassiveSkill = csv.GetInt;
            m_TriggerType = (SkillTriggerType)csv.GetInt;
            m_TriggerValue = csv.GetInt;
            m_TriggerDelayStep = csv.GetInt;
            m_SkillAction = SkillActionDataManager.Instance.GetSafeData(csv.GetInt);
            // ret is never set to false here, so every row reports success.
            return ret;
        }
    }
}

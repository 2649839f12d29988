namespace Garvibex
{
    /// <summary>
    /// One battle buff row. Time is the number of turns the buff lasts; 0 means it never counts
    /// down. Value is its amount (see GetBuffValue).
    /// </summary>
    public class BattleBuffData : CSVData
    {
        private BattleBuffType m_Type;
        private int m_Time;
        private int m_Value;

        public BattleBuffType Type { get { return m_Type; } }
        public int Time { get { return m_Time; } }
        public int Value { get { return m_Value; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_Type = (BattleBuffType)csv.GetInt;
            m_Time = csv.GetInt;
            m_Value = csv.GetInt;
            return ret;
        }

        /// <summary>
        /// The buff's effect: a replacement skill id for ExChangeSkill, an amount for damage, and
        /// for attack/defence/health changes a percentage of the base value (the value itself
        /// without one).
        /// </summary>
        public int GetBuffValue(Garvibex.Battle.DamageOperationArg arg)
        {
            switch (m_Type)
            {
                case BattleBuffType.AtkChange:
                case BattleBuffType.DefChange:
                case BattleBuffType.MaxHpChange:
                    return arg != null && arg.BaseValue != 0 ? arg.BaseValue * m_Value / 100 : m_Value;
                default:
                    return m_Value;
            }
        }
    }
}

namespace Garvibex.Battle
{
    /// <summary>
    /// One buff on a character: its row, the turns it has left (0 = lasts the whole battle), the
    /// skill that gave it and when it acts.
    /// </summary>
    public class BuffUseInfo
    {
        private BattleBuffData m_Data;
        private int m_TimeLeft;
        private int m_SkillId;
        private BuffCheckTime m_CheckTime;

        public BuffUseInfo(BattleBuffData data, int skillId)
        {
            m_Data = data;
            m_SkillId = skillId;
            m_TimeLeft = data.Time;
            m_CheckTime = data.Type == BattleBuffType.Damage ? BuffCheckTime.BeforeTurnStart : BuffCheckTime.None;
        }

        public BattleBuffData Data { get { return m_Data; } }
        public int TimeLeft { get { return m_TimeLeft; } }
        public int SkillId { get { return m_SkillId; } }
        public BuffCheckTime CheckTime { get { return m_CheckTime; } }
        public bool IsPermanent { get { return m_Data.Time <= 0; } }

        /// <summary>
        /// One turn passed; true once the buff has run out.
        /// </summary>
        public bool CountDown()
        {
            if (!IsPermanent && m_TimeLeft > 0)
            {
                m_TimeLeft--;
            }
            return !IsPermanent && m_TimeLeft <= 0;
        }
    }
}

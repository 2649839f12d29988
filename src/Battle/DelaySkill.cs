namespace Garvibex.Battle
{
    /// <summary>
    /// An enemy skill announced ahead, with a countdown of player moves shown on its HUD
    /// ("X n步"). It fires once the countdown is over.
    /// </summary>
    public class DelaySkill
    {
        private int m_SkillId;
        private int m_Delay;

        public DelaySkill(int skillId, int delaySteps)
        {
            m_SkillId = skillId;
            m_Delay = delaySteps;
        }

        public int SkillId { get { return m_SkillId; } }
        public int Delay { get { return m_Delay; } }

        /// <summary>
        /// One player move has passed.
        /// </summary>
        public void RefreshStep()
        {
            if (m_Delay > 0)
            {
                m_Delay--;
            }
        }

        public bool IsTrigger()
        {
            return m_Delay <= 0;
        }
    }
}

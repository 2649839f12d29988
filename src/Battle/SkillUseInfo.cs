namespace Garvibex.Battle
{
    /// <summary>
    /// When one enemy active skill may fire. Counted in moves it fires every TriggerValue moves
    /// (each multiple of TriggerValue once); counted in seconds or in the enemy's own health it
    /// fires once the value has come down to TriggerValue. A check that marks the skill used
    /// consumes that trigger point.
    /// </summary>
    public class SkillUseInfo
    {
        private int m_TriggerValue;
        private int m_UsedTurn = int.MinValue;
        private bool m_UsedOnce = false;

        public SkillUseInfo(int triggerValue)
        {
            m_TriggerValue = triggerValue;
        }

        public int TriggerValue { get { return m_TriggerValue; } }

        public bool IsSkillCanUseByTriggerValue(int value, bool markUsed, bool isTurnCount)
        {
            bool result = false;
            if (m_TriggerValue > 0)
            {
                if (isTurnCount)
                {
                    result = value % m_TriggerValue == 0 && value != m_UsedTurn;
                    if (result && markUsed)
                    {
                        m_UsedTurn = value;
                    }
                }
                else
                {
                    result = value <= m_TriggerValue && !m_UsedOnce;
                    if (result && markUsed)
                    {
                        m_UsedOnce = true;
                    }
                }
            }
            return result;
        }
    }
}

namespace Garvibex.Battle
{
    using System.Collections.Generic;

    /// <summary>
    /// The enemy: its active skills fire on turns, time or its own health.
    /// </summary>
    public class EnemyInfo : CharacterInfo
    {
        private List<int> m_ActiveSkill = new List<int>();

        public EnemyInfo(CharacterData data) : base(data)
        {
            if (m_Data.ActiveSkill != null)
            {
                m_ActiveSkill.AddRange(m_Data.ActiveSkill);
            }
        }

        public List<int> ActiveSkill { get { return m_ActiveSkill; } }
    }
}

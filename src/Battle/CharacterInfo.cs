/*
 * Copies a character's health, attack, normal skill and passive skills from its data row into its
 * own fields, and looks up the model row that supplies its skill and attack delay timings;
 * subclasses build on the protected fields.
 */
namespace Garvibex.Battle
{
    using System.Collections.Generic;

    /// <summary>
    /// A battle character's stats, taken from its CharacterData row and the timings of its model.
    /// </summary>
    public class CharacterInfo
    {
        protected CharacterData m_Data;
        protected CharModelData m_ModelData;
        protected int m_Hp;
        protected int m_Attack;
        protected int m_NormalSkill;
        protected List<int> m_PassiveSkill = new List<int>();

        public CharacterInfo(CharacterData data)
        {
            // A null row is replaced with an empty one, so Id and the stats read defaults instead
            // of failing.
            m_Data = data ?? new CharacterData();
            m_Hp = m_Data.Hp;
            m_Attack = m_Data.Attack;
            m_NormalSkill = m_Data.NormalSkill;
            if (m_Data.PassiveSkill != null)
            {
                // Copied into this object's own list, so changes made through PassiveSkill leave
                // the row's list untouched.
                m_PassiveSkill.AddRange(m_Data.PassiveSkill);
            }
            m_ModelData = CharModelDataManager.Instance.GetSafeData(m_Data.ModelId);
        }

        public CharacterData Data { get { return m_Data; } }
        public CharModelData ModelData { get { return m_ModelData; } }
        public int Id { get { return m_Data.Id; } }
        public string ModelName { get { return m_ModelData.ModelName; } }
        public int Hp { get { return m_Hp; } }
        public int Attack { get { return m_Attack; } }
        public int NormalSkill { get { return m_NormalSkill; } }
        public List<int> PassiveSkill { get { return m_PassiveSkill; } }
        public float DelaySkillSkillTime { get { return m_ModelData.Delay_Skill_SkillTime; } }
        public float DelaySkillNormalTime { get { return m_ModelData.Delay_Skill_NormalTime; } }
        public float DelayNormalNormalTime { get { return m_ModelData.Delay_Normal_NormalTime; } }
    }
}

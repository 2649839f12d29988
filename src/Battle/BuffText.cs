namespace Garvibex.Battle
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The counter shown with a lasting skill effect ("BuffText_{skill id}"): the turns a buff or a
    /// block skill has left, or the hits a shield can still take. Each use counts one down.
    /// </summary>
    public class BuffText : MonoBehaviour
    {
        public Text m_Text;

        private int m_Count;
        public int Count { get { return m_Count; } }

        public void Init(SkillData data)
        {
            m_Count = 0;
            if (data != null)
            {
                switch (data.Type)
                {
                    case SkillType.Buff:
                        BattleBuffData buff = BattleBuffDataManager.Instance.GetData(data.TypeArg1);
                        m_Count = buff != null ? buff.Time : 0;
                        break;
                    case SkillType.Block:
                        BlockSkillData block = BlockSkillDataManager.Instance.GetData(data.TypeArg1);
                        m_Count = block != null ? block.LastRound : 0;
                        break;
                    case SkillType.Shield:
                        m_Count = data.TypeArg2;
                        break;
                }
            }
            RefreshText();
        }

        public void Useage()
        {
            if (m_Count > 0)
            {
                m_Count--;
            }
            RefreshText();
        }

        public bool IsComplete()
        {
            return m_Count <= 0;
        }

        private void RefreshText()
        {
            if (m_Text != null)
            {
                m_Text.text = m_Count.ToString();
            }
        }
    }
}

namespace Garvibex.Battle
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// On a battle block object: one icon per clear goal (m_TargetSprite, in goal order) with the
    /// count still to clear; a finished goal's icon is hidden.
    /// </summary>
    public class BattleBlockManager : MonoBehaviour
    {
        public List<Image> m_TargetSprite = new List<Image>();
        public List<Text> m_TargetCount = new List<Text>();

        public void RefreshTarget(List<BlockLimitData> limits)
        {
            for (int i = 0; i < m_TargetSprite.Count; i++)
            {
                bool show = i < limits.Count && !limits[i].LimitComplete();
                if (m_TargetSprite[i] != null)
                {
                    m_TargetSprite[i].gameObject.SetActive(show);
                }
                if (i < m_TargetCount.Count && m_TargetCount[i] != null)
                {
                    m_TargetCount[i].text = i < limits.Count ? limits[i].Count.ToString() : string.Empty;
                }
            }
        }
    }
}

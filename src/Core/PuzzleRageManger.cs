using System.Collections.Generic;
using UnityEngine;
using PelviRio;

namespace Garvibex.Core
{
    /// <summary>
    /// The rage meter: every matchable block removed while the level runs adds one point. When
    /// the meter reaches the level's rage cost, the next end of a cascade spends it on the rage
    /// skill instead of the usual attacks.
    /// </summary>
    public class PuzzleRageManger : MonoBehaviour
    {
        PuzzlePanScene m_panScene;

        int m_rage;

        int m_used;

        /// <summary>
        /// Rage spent this round (the cost of a rage skill fired since the last round end).
        /// </summary>
        public int Used
        {
            get { return m_used; }
        }

        public int Rage
        {
            get { return m_rage; }
        }

        /// <summary>
        /// The level's rage cost: the first value of its rage list; 0 (no list) turns rage off.
        /// </summary>
        public int Cost
        {
            get
            {
                LevelData data = Singleton<GameManager>.Instance.CurrentLevelData;
                if (data != null && data.RageConst != null && data.RageConst.Count > 0)
                {
                    return data.RageConst[0];
                }
                return 0;
            }
        }

        public void AtStart(PuzzlePanScene scene)
        {
            m_panScene = scene;
            Reset();
        }

        public void Reset()
        {
            m_rage = 0;
            m_used = 0;
        }

        public void RoundEnd()
        {
            m_used = 0;
        }

        public void AddRage(int count)
        {
            if (count > 0)
            {
                m_rage += count;
            }
        }

        /// <summary>
        /// True when the meter is full: the cost is taken from it and counted as used.
        /// </summary>
        public bool FetchRageSkill()
        {
            int cost = Cost;
            if (cost > 0 && m_rage >= cost)
            {
                m_rage -= cost;
                m_used += cost;
                return true;
            }
            return false;
        }
    }
}

/*
 * Starts every action list at once through the manager, each list running its actions in order,
 * and counts the lists' completion callbacks to know when the whole group is done.
 */
namespace Garvibex.Battle
{
    using System.Collections.Generic;

    /// <summary>
    /// Runs several action lists side by side (each list in order) and ends when all have ended.
    /// </summary>
    public class SpawnAction : BattleAction
    {
        private BattleActionManager m_Manager;
        private List<List<BattleAction>> m_Lists = new List<List<BattleAction>>();
        private int m_EndCount;

        public SpawnAction(BattleActionManager manager, List<List<BattleAction>> lists)
        {
            m_Manager = manager;
            if (lists != null)
            {
                m_Lists.AddRange(lists);
            }
        }

        public SpawnAction(BattleActionManager manager, List<BattleAction> first, List<BattleAction> second)
        {
            m_Manager = manager;
            // Null lists become empty ones, so the number of lists that ListEnd waits for stays
            // two.
            m_Lists.Add(first ?? new List<BattleAction>());
            m_Lists.Add(second ?? new List<BattleAction>());
        }

        /// <summary>
        /// The time of the longest list: a list of 1 and 2 seconds and a list of 2.5 seconds sum to
        /// 3 and 2.5, so this gives 3.
        /// </summary>
        public override float Duration
        {
            get
            {
                float max = 0;
                for (int i = 0; i < m_Lists.Count; i++)
                {
                    float sum = 0;
                    for (int j = 0; j < m_Lists[i].Count; j++)
                    {
                        sum += m_Lists[i][j].Duration;
                    }
                    max = sum > max ? sum : max;
                }
                return max;
            }
        }

        protected override void OnRun()
        {
            // Reset so the group can be run again; with no lists there is no callback to wait for,
            // so it ends at once.
            m_EndCount = 0;
            if (m_Lists.Count == 0)
            {
                End();
                return;
            }
            for (int i = 0; i < m_Lists.Count; i++)
            {
                m_Manager.RunAction(m_Lists[i], ListEnd);
            }
        }

        private void ListEnd()
        {
            m_EndCount++;
            if (m_EndCount >= m_Lists.Count)
            {
                End();
            }
        }
    }
}

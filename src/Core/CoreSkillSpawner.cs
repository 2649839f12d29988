/*
 * Accumulates removed-block counts by block id through AddBlockRange and turns them into one
 * command with FetchCommands, which then empties the counts. RoundEnd also discards the counts
 * without producing a command.
 */
using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// Turns what a cascade removed into the battle's attack orders: one entry per colour in play
    /// that was removed, a skill attack once the colour's count (plus the rage spent) reaches the
    /// skill cost.
    /// </summary>
    public class CoreSkillSpawner
    {
        CoreBlockPan m_pan;
        Dictionary<int, int> m_counts = new Dictionary<int, int>();
        /// <summary>
        /// Zero, including when config 0 is missing, means FetchCommands never chooses a skill
        /// attack; ChangeSkillCost overrides it until the next Reset.
        /// </summary>
        int m_skillCost;

        public CoreSkillSpawner(CoreBlockPan pan)
        {
            m_pan = pan;
            m_skillCost = DefaultSkillCost();
        }

        static int DefaultSkillCost()
        {
            GameConfigData config = GameConfigDataManager.Instance.GetData(0);
            return config != null ? config.SkillCostBlock : 0;
        }

        public void Reset()
        {
            m_counts.Clear();
            m_skillCost = DefaultSkillCost();
        }

        public void RoundEnd()
        {
            m_counts.Clear();
        }

        public void ChangeSkillCost(int cost)
        {
            m_skillCost = cost;
        }

        public void AddBlockRange(Dictionary<int, int> idToCount)
        {
            foreach (KeyValuePair<int, int> item in idToCount)
            {
                if (!m_counts.ContainsKey(item.Key))
                {
                    m_counts.Add(item.Key, 0);
                }
                m_counts[item.Key] += item.Value;
            }
        }

        public CoreEliminateInfoCommand FetchCommands(int rageUsed)
        {
            CoreEliminateInfoCommand command = new CoreEliminateInfoCommand();
            BlockType[] types = m_pan.OnBattleTypes;
            for (int i = 0; i < types.Length; i++)
            {
                int id = (int)types[i];
                // Counts for ids not in play are never reported, but the Clear below still
                // discards them.
                int count = m_counts.ContainsKey(id) ? m_counts[id] : 0;
                if (count <= 0)
                {
                    continue;
                }
                BlockEliminateInfo info = new BlockEliminateInfo();
                info.type = types[i];
                info.count = count;
                // Example with a cost of 10: a colour with 7 removed and 3 rage used reaches 10,
                // so Skill; 6 removed reaches 9, so Normal. The same rageUsed is added to every
                // colour.
                info.attackType = (m_skillCost > 0 && count + rageUsed >= m_skillCost) ? CoreAttackType.Skill : CoreAttackType.Normal;
                command.info.Add(info);
            }
            m_counts.Clear();
            return command;
        }
    }
}

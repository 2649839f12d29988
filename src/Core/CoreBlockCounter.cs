/*
 * Tallies eliminated board pieces by a normalized id for one pan. AddBlock, in both its object and
 * id forms, maps skill blocks to their normal type, maps cookies, ice buffs, jam and special
 * pieces to fixed ids, and maps matchable blocks to an id from their match type, also bumping
 * MatchableCount. It skips entries whose data says they cannot be collected, and increments the
 * count or, with isNegative, decrements it. MergeCounter folds another counter's tallies into this
 * one, skipping shield-blocked ids for Counter but adding every id to TotalCounter. Clear empties
 * both dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.Core
{
    /// <summary>
    /// Block counter for cross round match result
    /// </summary>
    public class CoreBlockCounter
    {
        /// <summary>
        /// Count per normalized id. Values can fall below zero through isNegative.
        /// </summary>
        Dictionary<int, int> m_counter = new Dictionary<int, int>();
        /// <summary>
        /// Raised by AddBlock for each matchable block and by MergeCounter. Clear does not reset
        /// it.
        /// </summary>
        int m_matchableCount;
        /// <summary>
        /// Unlike m_counter, this also includes ids blocked by a shield.
        /// </summary>
        private Dictionary<int, int> m_totalCounter = new Dictionary<int, int>();
        CoreBlockPan m_pan;
        public CoreBlockCounter(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        /// <summary>
        /// Return match count include gift
        /// </summary>
        public int MatchableCount
        {
            get
            {
                return m_matchableCount;
            }
        }

        public Dictionary<int, int> Counter
        {
            get
            {
                return m_counter;
            }
            set
            {
                m_counter = value;
            }
        }

        public Dictionary<int, int> TotalCounter
        {
            get
            {
                return m_totalCounter;
            }
        }

        public void AddBlock(ICollectable block, bool isDestroy, bool isNegative = false)
        {
            bool canCount = true;
            // Nothing is counted unless isDestroy is set and a block is given.
            if (isDestroy)
            {
                if (block != null)
                {
                    int id = block.ID;
                    // A shield-blocked block id skips this branch and falls to the checks below,
                    // and is counted under its own id unless one of those applies.
                    if (CoreDefine.IsBlock(id) && !m_pan.ShieldManager.IsBlockedByShield(id))
                    {
                        // A collectable with a block id is read as a CoreBlock, so its own data is
                        // used rather than the configured entry.
                        BlockInstanceData data = (block as CoreBlock).Data;
                        canCount = data.CanCollect;
                        if (canCount)
                        {
                            // Order matters: the skill check comes before cookie and matchable,
                            // and the first branch that applies picks the id.
                            if (CoreDefine.IsSkillAndNotFive(id))//技能方块
                            {
                                BlockType type = CoreDefine.SkillToNormal(id);
                                id = (int)type;
                            }
                            else if (CoreDefine.IsCookie(id))//饼干方块
                            {
                                id = 140057;
                            }
                            else if (CoreDefine.IsMatchable(id))//可消除的方块
                            {
                                MatchType type = data.MatchData.MatchType;
                                id = CoreDefine.MatchTypeToBlockType(type);
                                m_matchableCount++;
                            }
                        }
                    }
                    else if (CoreDefine.IsBuff(id))
                    {
                        BlockBuffData data = BlockBuffDataManager.Instance.GetData(id);
                        canCount = data.CanCollect;
                        if (canCount)
                        {
                            // Ice is recorded under a fixed id, while other collectable buffs keep
                            // their own id.
                            if (id == (int)BlockBuffType.Ice)
                            {
                                id = 140054;
                            }
                        }
                    }
                    else if (CoreDefine.IsJam(id))
                    {
                        id = 160003;
                    }
                    else if (CoreDefine.IsSpecial(id))
                    {
                        id = 200000;
                    }

                    // The key is created at zero before the change. For example, one add and one
                    // negative add for the same id leave an entry of 0.
                    if (canCount)
                    {
                        if (!m_counter.ContainsKey(id))
                        {
                            m_counter.Add(id, 0);
                        }
                        if (isNegative)
                        {
                            m_counter[id]--;
                        }
                        else
                        {
                            m_counter[id]++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same mapping as the object overload, but the block's data comes from the manager's
        /// configured entry for the id.
        /// </summary>
        public void AddBlock(int id, bool isDestroy, bool isNegative = false)
        {
            if (isDestroy)
            {
                bool canCount = true;
                if (CoreDefine.IsBlock(id) && !m_pan.ShieldManager.IsBlockedByShield(id))
                {
                    BlockInstanceData data = BlockInstanceDataManager.Instance.GetData(id);
                    canCount = data.CanCollect;
                    if (canCount)
                    {
                        if (CoreDefine.IsSkillAndNotFive(id))//技能方块
                        {
                            BlockType type = CoreDefine.SkillToNormal(id);
                            id = (int)type;
                        }
                        else if (CoreDefine.IsCookie(id))//饼干方块
                        {
                            id = 140057;
                        }
                        else if (CoreDefine.IsMatchable(id))//可消除的方块
                        {
                            MatchType type = BlockInstanceDataManager.Instance.GetData(id).MatchData.MatchType;
                            id = CoreDefine.MatchTypeToBlockType(type);
                            m_matchableCount++;
                        }
                    }
                }
                else if (CoreDefine.IsBuff(id))
                {
                    BlockBuffData data = BlockBuffDataManager.Instance.GetData(id);
                    canCount = data.CanCollect;
                    if (canCount)
                    {
                        if (id == (int)BlockBuffType.Ice)
                        {
                            id = 140054;
                        }
                    }
                }
                else if (CoreDefine.IsJam(id))
                {
                    id = 160003;
                }
                else if (CoreDefine.IsSpecial(id))
                {
                    id = 200000;
                }

                if (canCount)
                {
                    if (!m_counter.ContainsKey(id))
                    {
                        m_counter.Add(id, 0);
                    }
                    if (isNegative)
                    {
                        m_counter[id]--;
                    }
                    else
                    {
                        m_counter[id]++;
                    }
                }
            }
        }

        /// <summary>
        /// Worked case: this counter holds {A:2}, the other holds {A:3, B:1}, and B is
        /// shield-blocked. Counter becomes {A:5}, and TotalCounter gains A:3 and B:1.
        /// </summary>
        public void MergeCounter(CoreBlockCounter counter)
        {
            foreach (KeyValuePair<int, int> pair in counter.Counter)
            {
                if (!m_pan.ShieldManager.IsBlockedByShield(pair.Key))
                {
                    if (m_counter.ContainsKey(pair.Key))
                    {
                        m_counter[pair.Key] += pair.Value;
                    }
                    else
                    {
                        m_counter.Add(pair.Key, pair.Value);
                    }

                    if (CoreDefine.IsMatchable(pair.Key))
                    {
                        // Adds the whole merged count for matchable keys, not one per key.
                        m_matchableCount += pair.Value;
                    }
                }

                if (m_totalCounter.ContainsKey(pair.Key))
                {
                    m_totalCounter[pair.Key] += pair.Value;
                }
                else
                {
                    m_totalCounter.Add(pair.Key, pair.Value);
                }
            }
        }

        public void Clear()
        {
            m_counter.Clear();
            m_totalCounter.Clear();
        }
    }
}

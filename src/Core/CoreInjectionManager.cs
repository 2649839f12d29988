/*
 * Tracks injection blocks and, on each check, lets a randomly chosen one convert nearby blocks to
 * its turn type. m_injectOnePairs maps each active injector to the blocks it has converted, and
 * converted blocks join as injectors with empty lists. Blocks added with shouldWait go into
 * m_newBlocks and become active only at RoundEnd. CheckInjection runs HandleCheck unless
 * IsInjectionEliminated is set, and RoundEnd clears that flag. InjectedBlocks and
 * ActiveMonsterBlocks hold a check's results until Clear empties them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Garvibex.Core
{
    public class CoreInjectionManager
    {
        private CoreBlockPan m_pan;
        private bool m_isInjectionEliminated;
        /// <summary>
        /// The key is an active injector, and the value lists the blocks it has converted.
        /// </summary>
        private Dictionary<CoreBlock, List<CoreBlock>> m_injectOnePairs = new Dictionary<CoreBlock, List<CoreBlock>>();
        private List<CoreBlock> m_injectedBlocks = new List<CoreBlock>();
        private List<CoreBlock> m_activeMonsterBlocks = new List<CoreBlock>();
        /// <summary>
        /// Injectors waiting for RoundEnd before they can act.
        /// </summary>
        private List<CoreBlock> m_newBlocks = new List<CoreBlock>();

        public CoreInjectionManager(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public List<CoreBlock> InjectedBlocks
        {
            get { return m_injectedBlocks; }
        }

        public List<CoreBlock> ActiveMonsterBlocks
        {
            get { return m_activeMonsterBlocks; }
        }

        public bool IsInjectionEliminated
        {
            get { return m_isInjectionEliminated; }
            set { m_isInjectionEliminated = value; }
        }

        public Dictionary<CoreBlock, List<CoreBlock>> InjectOnePairs
        {
            get { return m_injectOnePairs; }
        }

        public void Reset()
        {
            m_injectOnePairs.Clear();
            m_injectedBlocks.Clear();
            m_newBlocks.Clear();
            m_activeMonsterBlocks.Clear();
            m_isInjectionEliminated = false;
        }

        public void Clear()
        {
            // Unlike Reset, this keeps the injector map and the waiting blocks and empties only
            // the per-check result lists.
            m_injectedBlocks.Clear();
            m_activeMonsterBlocks.Clear();
        }

        public void AddInjection(CoreBlock block, bool shouldWait)
        {
            // Only IDs passing IsInjection are accepted; any other block is logged and ignored.
            if (!CoreDefine.IsInjection(block.ID))
            {
                Debug.LogError("AddInjection fail: the block is not injection");
                return;
            }

            if (shouldWait)
                AddToNewBlocks(block);
            else
                AddBlockToInjectPairs(block);
        }

        public void RemoveInjection(CoreBlock block)
        {
            if (!CoreDefine.IsInjection(block.ID))
            {
                Debug.LogError("RemoveInjection fail: the block is not injection");
                return;
            }

            RemoveFromNewBlocks(block);
            RemoveBlockFromInjectPairs(block);
        }

        private void AddBlockToInjectPairs(CoreBlock block)
        {
            CoreTurnData injectData = block.Data.TurnData;
            // Dictionary.Add throws if the block is already an injector.
            m_injectOnePairs.Add(block, new List<CoreBlock>());
        }

        /// <summary>
        /// 从转化分配表中移除注入块
        /// </summary>
        private void RemoveBlockFromInjectPairs(CoreBlock block)
        {
            BlockType blockType = block.Type;
            // The block is removed from every injector's child list and loses its own entry.
            // Blocks it had converted stay as independent injectors.
            foreach (KeyValuePair<CoreBlock, List<CoreBlock>> pair in m_injectOnePairs)
            {
                if (pair.Value.Contains(block))
                {
                    pair.Value.Remove(block);
                }
            }
            if (m_injectOnePairs.ContainsKey(block))
            {
                m_injectOnePairs.Remove(block);
            }
        }

        private void AddToNewBlocks(CoreBlock block)
        {
            m_newBlocks.Add(block);
        }

        private void RemoveFromNewBlocks(CoreBlock block)
        {
            if (m_newBlocks.Count > 0)
                m_newBlocks.Remove(block);
        }

        private void TransferNewBlocksToInjectPairs()
        {
            for (int i = 0; i < m_newBlocks.Count; i++)
            {
                AddBlockToInjectPairs(m_newBlocks[i]);
            }
            // Emptied after the transfer, so the next RoundEnd does not add the same blocks again,
            // which would throw.
            m_newBlocks.Clear();
        }

        private bool HandleCheck(Dictionary<CoreBlock, List<CoreBlock>> fatherChildrens)
        {
            bool result = false;
            if (fatherChildrens.Count == 0)
                return result;

            List<CoreBlock> allFathers = new List<CoreBlock>(fatherChildrens.Keys);
            List<CoreBlock> turnedBlocks = new List<CoreBlock>();
            List<CoreBlock> triggeredBlocks = new List<CoreBlock>();

            // Picks random injectors until one converts at least one block or every injector has
            // been tried.
            while (turnedBlocks.Count == 0)
            {
                // The integer overload of Random.Range excludes the upper bound, so the index is
                // always in range.
                int faIndex = Random.Range(0, allFathers.Count);
                CoreBlock randomFather = allFathers[faIndex];
                CoreTurnData turnData = randomFather.Data.TurnData;

                // Any of the injector's children, or the injector itself, can be the source for
                // the trigger range search.
                List<CoreBlock> availableChildren = new List<CoreBlock>(fatherChildrens[randomFather]);
                availableChildren.Add(randomFather);
                // TurnRangeArg1 is the number of blocks to convert. The loop also stops once no
                // source is left.
                while (turnedBlocks.Count < turnData.TurnRangeArg1)
                {
                    int chIndex = Random.Range(0, availableChildren.Count);
                    CoreBlock availableChild = availableChildren[chIndex];

                    TriggerDelegate func = m_pan.GetTriggerFunc(turnData.TurnRange);
                    TriggerInput input = new TriggerInput(availableChild, AgentType.Trigger);
                    List<Coordinate> canTurnCoords = func(input);
                    // Candidate cells are drawn at random without replacement until the quota is
                    // met or the list runs out.
                    while (turnedBlocks.Count < turnData.TurnRangeArg1)
                    {
                        int canCoordIndex = UnityEngine.Random.Range(0, canTurnCoords.Count);
                        Coordinate canTurnCoord = canTurnCoords[canCoordIndex];
                        CoreBlock canTurnBlock = m_pan[canTurnCoord];
                        // A target must be non-null and not already picked. It must also be a
                        // normal block without a skill effect, or pass IsSkillAndNotFive, IsGift
                        // or IsBomb.
                        if (canTurnBlock != null
                            && !turnedBlocks.Contains(canTurnBlock)
                            && ((CoreDefine.IsNormal(canTurnBlock.ID)
                                && (!canTurnBlock.IsSkillEffected))
                                || CoreDefine.IsSkillAndNotFive(canTurnBlock.ID)
                                || CoreDefine.IsGift(canTurnBlock.ID)
                                || CoreDefine.IsBomb(canTurnBlock.ID)))
                        {
                            turnedBlocks.Add(canTurnBlock);
                            if (!triggeredBlocks.Contains(randomFather))
                                triggeredBlocks.Add(randomFather);
                        }
                        canTurnCoords.RemoveAt(canCoordIndex);
                        if (canTurnCoords.Count == 0)
                            break;
                    }
                    availableChildren.RemoveAt(chIndex);
                    if (availableChildren.Count == 0)
                        break;
                }

                // On success the converted blocks are appended to the chosen injector's list,
                // changed with ChangeToType, and registered as new injectors. Example: with
                // TurnRangeArg1 of 2 and two hits, the list grows by two and the map gains two
                // keys.
                if (turnedBlocks.Count != 0)
                {
                    result = true;
                    m_injectOnePairs[randomFather].AddRange(turnedBlocks);
                    for (int i = 0; i < turnedBlocks.Count; i++)
                    {
                        CoreBlock turnedBlock = turnedBlocks[i];
                        turnedBlock.ChangeToType(turnData.TurnType, turnData.TurnBuff);
                        m_injectOnePairs.Add(turnedBlock, new List<CoreBlock>());
                    }
                    m_injectedBlocks.AddRange(turnedBlocks);
                    m_activeMonsterBlocks.AddRange(triggeredBlocks);
                }
                // The injector just tried is removed from the candidates. After a success the
                // outer loop ends anyway, because turnedBlocks is no longer empty.
                allFathers.RemoveAt(faIndex);
                if (allFathers.Count == 0)
                    break;
            }
            return result;
        }

        public bool CheckInjection()
        {
            bool isValid = false;
            // While the flag is set, no conversion happens until RoundEnd clears it.
            if (!m_isInjectionEliminated)
            {
                isValid = HandleCheck(m_injectOnePairs);
            }
            return isValid;
        }

        public void RoundEnd()
        {
            m_isInjectionEliminated = false;
            TransferNewBlocksToInjectPairs();
        }
    }
}

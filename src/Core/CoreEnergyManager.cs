/*
 * Tracks energy blocks with a flag that is set when a block is eliminated. It also queues
 * coordinates so that a type-change sound plays once for each. EliminateBlock sets a flag the
 * first time and queues the block's coordinate. CheckPerformEnergy holds when every tracked block
 * is flagged and none has a roll state of None. PerformEnergy then clears every flag and queues
 * every coordinate again. ChangeTypeSound takes a queued coordinate and plays the reset or active
 * sound.
 */
using UnityEngine;
using PelviRio;
using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// 能量块管理器
    /// </summary>
    public class CoreEnergyManager
    {
        private CoreBlockPan m_pan;
        /// <summary>
        /// False means the block has not been eliminated since the last PerformEnergy.
        /// </summary>
        private Dictionary<CoreBlock, bool> m_energyDic = new Dictionary<CoreBlock, bool>();
        private List<Coordinate> m_NeedChangeType = new List<Coordinate>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public CoreEnergyManager(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public Dictionary<CoreBlock, bool> EnergyDic
        { get { return m_energyDic; } }

        public List<Coordinate> NeedChangeType
        { get { return m_NeedChangeType; } }

        public void Reset()
        {
            m_energyDic.Clear();
        }

        public void AddEnergyBlock(CoreBlock block)
        {
            // Dictionary.Add throws if the same block is registered twice.
            m_energyDic.Add(block, false);
        }

        public void EliminateBlock(CoreBlock block)
        {
            // A block that is already flagged is ignored, so its coordinate is queued only once
            // per cycle.
            if (m_energyDic.ContainsKey(block) && !m_energyDic[block])
            {
                AddBlockChangeType(block.Coord);
                m_energyDic[block] = true;
            }
        }

        public bool CheckPerformEnergy()
        {
            bool result = true;
            if (0 != m_energyDic.Count)
            {
                //判断是否全部被消除
                foreach (KeyValuePair<CoreBlock, bool> pair in m_energyDic)
                {
                    CoreBlock key = pair.Key;
                    bool value = pair.Value;
                    // One unflagged block, or one block whose roll state is None, makes the result
                    // false. Example: two flagged blocks, one of them in state None, give false.
                    if (!value || PanRollState.PanRollState_None == m_pan.PanRollManager.GetPanRollState(key.Coord))
                    {
                        result = false;
                        break;
                    }

                }

            }
            else
            {
                // With no energy blocks there is nothing to perform.
                result = false;
            }
            return result;
        }

        public void PerformEnergy()
        {
            if (0 != m_energyDic.Count)
            {
                // The keys are copied first, because setting values while enumerating the
                // dictionary would invalidate the enumerator.
                List<CoreBlock> keys = new List<CoreBlock>(m_energyDic.Keys);
                for (int i = 0; i < keys.Count; i++)
                {
                    AddBlockChangeType(keys[i].Coord);
                    m_energyDic[keys[i]] = false;
                }
            }
        }

        private void AddBlockChangeType(Coordinate pos)
        {
            // Contains prevents duplicates, so each coordinate produces at most one sound.
            if (!m_NeedChangeType.Contains(pos))
            {
                m_NeedChangeType.Add(pos);
            }
        }

        /// <summary>
        /// 触发类型切换音效
        /// </summary>
        public void ChangeTypeSound(bool isidle, Coordinate coord)
        {
            if (m_NeedChangeType.Contains(coord))
            {
                // Removing the coordinate makes a second call for it silent, and coordinates never
                // queued play nothing.
                m_NeedChangeType.Remove(coord);
                if (isidle)
                {
                    Singleton<AudioManager>.Instance.Play(AudioType.Audio_EnergyReset);
                }
                else
                {
                    Singleton<AudioManager>.Instance.Play(AudioType.Audio_EnergyActive);
                }
            }

        }
    }
}

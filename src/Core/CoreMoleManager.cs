/*
 * Keeps the board's moles and runs three once-per-round actions, each as a Check then a Perform:
 * moving and eating, healing, and regrowing lost moles. RoundEnd re-arms moving and regrowth and
 * counts down hurt moles' recover timers. Each Perform records what it changed in the
 * MovedBlocks/MovedFromBlocks, AutoRecoverBlocks or AppearBlocks lists, which Clear empties while
 * keeping the moles. Reset starts a new board with both flags set, so neither moving nor regrowth
 * happens before the first RoundEnd.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.Core
{
    /// <summary>
    /// Moles: once per round each mole that may move (its auto-move data says when) steps onto a
    /// block its move pattern reaches and eats it, carrying a collect block or gift it ate;
    /// a hurt mole heals one life when its recover countdown runs out; when moles have died,
    /// new ones come up from normal blocks until the board has as many as it started with.
    /// </summary>
    public class CoreMoleManager
    {
        CoreBlockPan m_pan;
        List<CoreBlock> m_moles = new List<CoreBlock>();
        /// <summary>
        /// Mole to the id of the first collect block or gift it ate; later eats do not overwrite
        /// it.
        /// </summary>
        Dictionary<CoreBlock, int> m_moleCollectDic = new Dictionary<CoreBlock, int>();
        /// <summary>
        /// Parallel to m_movedFromBlocks: entry i is a mole and the tile it left.
        /// </summary>
        List<CoreBlock> m_movedBlocks = new List<CoreBlock>();
        List<CorePanBlock> m_movedFromBlocks = new List<CorePanBlock>();
        List<CoreBlock> m_autoRecoverBlocks = new List<CoreBlock>();
        List<CoreBlock> m_appearBlocks = new List<CoreBlock>();
        /// <summary>
        /// Highest count of non-flying moles reached; regrowth aims back at it.
        /// </summary>
        int m_maxCount;
        /// <summary>
        /// Id of the last mole added, reused for new moles; 0 means none yet, which blocks
        /// regrowth.
        /// </summary>
        int m_moleId;
        bool m_roundMoved;
        bool m_roundAppeared;

        public CoreMoleManager(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public Dictionary<CoreBlock, int> MoleCollectDic
        {
            get { return m_moleCollectDic; }
        }

        public List<CoreBlock> MovedBlocks
        {
            get { return m_movedBlocks; }
        }

        public List<CorePanBlock> MovedFromBlocks
        {
            get { return m_movedFromBlocks; }
        }

        public List<CoreBlock> AutoRecoverBlocks
        {
            get { return m_autoRecoverBlocks; }
        }

        public List<CoreBlock> AppearBlocks
        {
            get { return m_appearBlocks; }
        }

        public void Reset()
        {
            m_moles.Clear();
            m_moleCollectDic.Clear();
            Clear();
            m_maxCount = 0;
            m_moleId = 0;
            m_roundMoved = true;
            m_roundAppeared = true;
        }

        public void Clear()
        {
            m_movedBlocks.Clear();
            m_movedFromBlocks.Clear();
            m_autoRecoverBlocks.Clear();
            m_appearBlocks.Clear();
        }

        public void AddMole(CoreBlock block, bool isFly)
        {
            if (!m_moles.Contains(block))
            {
                m_moles.Add(block);
            }
            // With several kinds of mole, the last one added sets the kind that regrows.
            m_moleId = block.ID;
            // A mole thrown in by a skill is a guest: the board does not grow back to it.
            if (!isFly && m_moles.Count > m_maxCount)
            {
                m_maxCount = m_moles.Count;
            }
        }

        public void RemoveMole(CoreBlock block)
        {
            m_moles.Remove(block);
        }

        public void RoundEnd()
        {
            m_roundMoved = false;
            m_roundAppeared = false;
            // A hurt mole's timer drops by one per round and may go below zero; checks use <= 0.
            for (int i = 0; i < m_moles.Count; i++)
            {
                if (m_moles[i].IsHurt)
                {
                    m_moles[i].Data.EliminateData.RecoverCD--;
                }
            }
        }

        bool CanMove(CoreBlock mole)
        {
            // The mole must still be the block at its own cell on the pan, or it cannot move.
            if (m_pan[mole.Coord] != mole)
            {
                return false;
            }
            CoreAutoMoveData data = mole.Data.AutoMoveData;
            if (data.MoveType == AutoMoveType.None)
            {
                return false;
            }
            if (data.MoveType == AutoMoveType.NotHurt && mole.IsHurt)
            {
                return false;
            }
            return GetTargets(mole).Count != 0;
        }

        List<Coordinate> GetTargets(CoreBlock mole)
        {
            MovePattern pattern = mole.Data.AutoMoveData.MovePat;
            // A mole with no pattern moves as Nearby.
            if (pattern == MovePattern.None)
            {
                pattern = MovePattern.Nearby;
            }
            return m_pan.AutoMoveManager.GetAutomoveCoords(mole.Coord, pattern);
        }

        public bool CheckAutoMove()
        {
            if (m_roundMoved)
            {
                return false;
            }
            for (int i = 0; i < m_moles.Count; i++)
            {
                if (CanMove(m_moles[i]))
                {
                    return true;
                }
            }
            return false;
        }

        public void PerformAutoMove()
        {
            // Set before the loop, so CheckAutoMove refuses a second move this round.
            m_roundMoved = true;
            // Loops over a copy, so changes to m_moles while blocks are removed and moved do not
            // disturb it.
            List<CoreBlock> moles = new List<CoreBlock>(m_moles);
            for (int i = 0; i < moles.Count; i++)
            {
                CoreBlock mole = moles[i];
                // Each mole is checked again, since moves earlier in this loop have already
                // changed the board.
                if (!CanMove(mole))
                {
                    continue;
                }
                List<Coordinate> targets = GetTargets(mole);
                // Random.Range with ints excludes the upper bound, so the index is always in
                // 0..Count-1.
                Coordinate target = targets[Random.Range(0, targets.Count)];
                CoreBlock eaten = m_pan[target];
                // Read before MoveBlock, so the recorded tile is the one the mole left.
                Coordinate from = mole.Coord;

                if (eaten != null)
                {
                    // Only the first collect block or gift a mole eats is kept for it.
                    if ((CoreDefine.IsCollectBlock(eaten.ID) || CoreDefine.IsGift(eaten.ID)) && !m_moleCollectDic.ContainsKey(mole))
                    {
                        m_moleCollectDic.Add(mole, eaten.ID);
                    }
                    m_pan.CheckBeforeRemove(eaten);
                    m_pan.RemoveBlock(eaten);
                }
                m_pan.MoveBlock(mole, target);
                m_movedBlocks.Add(mole);
                m_movedFromBlocks.Add(m_pan.PanBlockArray[from.x, from.y]);
            }
        }

        public bool CheckAutoRecover()
        {
            for (int i = 0; i < m_moles.Count; i++)
            {
                if (m_moles[i].IsHurt && m_moles[i].Data.EliminateData.RecoverCD <= 0)
                {
                    return true;
                }
            }
            return false;
        }

        public void PerformAutoRecover()
        {
            for (int i = 0; i < m_moles.Count; i++)
            {
                CoreBlock mole = m_moles[i];
                if (mole.IsHurt && mole.Data.EliminateData.RecoverCD <= 0)
                {
                    mole.Recover();
                    // If the mole is still hurt, its timer restarts from the base data: with a
                    // base of 3, it recovers again three RoundEnds later.
                    if (mole.IsHurt)
                    {
                        mole.Data.EliminateData.RecoverCD = BlockInstanceDataManager.Instance.GetData(mole.ID).EliminateData.RecoverCD;
                    }
                    m_autoRecoverBlocks.Add(mole);
                }
            }
        }

        public bool CheckMoleAppear()
        {
            // Needs regrowth not done this round, a known mole id, fewer moles than the peak and
            // at least one normal block to convert.
            return !m_roundAppeared && m_moleId != 0 && m_moles.Count < m_maxCount && m_pan.GetAllNormalBlockCoords().Count != 0;
        }

        public void PerformMoleAppear()
        {
            m_roundAppeared = true;
            List<Coordinate> coords = m_pan.GetAllNormalBlockCoords();
            // Each candidate cell is removed once tried, so the loop ends when the mole count
            // reaches m_maxCount or the candidates run out.
            while (m_moles.Count < m_maxCount && coords.Count != 0)
            {
                int index = Random.Range(0, coords.Count);
                CoreBlock block = m_pan[coords[index]];
                coords.RemoveAt(index);
                // Empty cells and blocks under a buff are never turned into moles.
                if (block == null || block.IsBuffEffected)
                {
                    continue;
                }
                m_pan.BlockChangeToType(block, m_moleId, 0, BlockGenerateFromType.Spawn);
                m_appearBlocks.Add(block);
            }
        }
    }
}

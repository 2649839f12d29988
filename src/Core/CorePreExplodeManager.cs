using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// Explosions put off until the board settles: blocks queued to go off (last bonus, skills),
    /// and the second stage of special-block combos. Each queued block goes off with the shape of
    /// its queued explode data, as a skill unit cast at its cell.
    /// </summary>
    public class CorePreExplodeManager
    {
        CoreBlockPan m_pan;
        List<WaitForExplodeBlock> m_waitBlocks = new List<WaitForExplodeBlock>();
        List<WaitForExplodeBlock> m_comboBlocks = new List<WaitForExplodeBlock>();

        public CorePreExplodeManager(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public void Reset()
        {
            m_waitBlocks.Clear();
            m_comboBlocks.Clear();
        }

        public void AddWaitForExplodeBlock(WaitForExplodeBlock block)
        {
            m_waitBlocks.Add(block);
        }

        public void AddComboExplodeBlock(WaitForExplodeBlock block)
        {
            m_comboBlocks.Add(block);
        }

        public bool CheckPreExplodeBlock()
        {
            return m_waitBlocks.Count != 0;
        }

        public bool CheckComboBlocks()
        {
            return m_comboBlocks.Count != 0;
        }

        public bool IsInComboBlocks(CoreBlock block)
        {
            for (int i = 0; i < m_comboBlocks.Count; i++)
            {
                if (m_comboBlocks[i].Block == block)
                {
                    return true;
                }
            }
            return false;
        }

        public void ExplodeAll()
        {
            Explode(m_waitBlocks);
        }

        public void ExplodeCombo()
        {
            Explode(m_comboBlocks);
        }

        void Explode(List<WaitForExplodeBlock> list)
        {
            List<WaitForExplodeBlock> blocks = new List<WaitForExplodeBlock>(list);
            list.Clear();
            for (int i = 0; i < blocks.Count; i++)
            {
                CoreBlock block = blocks[i].Block;
                // A block that left the board meanwhile has nothing left to explode.
                if (block == null || !CoreUtility.ValidCoordinate(block.Coord) || m_pan[block.Coord] != block)
                {
                    continue;
                }
                if (blocks[i].Data != null && blocks[i].Data != block.Data.ExplodeData)
                {
                    block.Data.ExplodeData.CopyDataFrom(blocks[i].Data);
                }
                block.EliminateState = EliminateState.Normal;

                List<Coordinate> coords = new List<Coordinate>();
                coords.Add(block.Coord);
                CoreMatchListUnit unit = new CoreMatchListUnit(coords, TriggerType.Skill, BlockProperType.None, block.Coord);
                m_pan.AddMatchedUnit(unit);
            }
        }
    }
}

/*
 * Groups belt cells into closed loops and moves blocks one step along each loop. AddBeltBlock
 * registers every belt cell by coordinate, and SortBeltBlock then follows NextCoord links to build
 * m_circles. PerformBeltMove shifts each loop's blocks to their next cells and collects the moved
 * blocks in BeltMovedBlocks. The order of calls is therefore AddBeltBlock for all cells, then
 * SortBeltBlock, then PerformBeltMove. Reset clears all three collections.
 */
using UnityEngine;
using PelviRio;
using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// 传送带管理
    /// </summary>
    public class CoreBeltManager
    {
        private CoreBlockPan m_pan;
        /// <summary>
        /// Each dictionary is one loop, keyed by cell coordinate, with cells added in the order the
        /// NextCoord walk reached them.
        /// </summary>
        private List<Dictionary<Coordinate, CoreBlockExtra>> m_circles = new List<Dictionary<Coordinate, CoreBlockExtra>>();
        private Dictionary<Coordinate, CoreBlockExtra> m_blockExtraDic = new Dictionary<Coordinate, CoreBlockExtra>();
        private List<CoreBlock> m_beltMovedBlocks = new List<CoreBlock>();

        public CoreBeltManager(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public List<CoreBlock> BeltMovedBlocks
        { get { return m_beltMovedBlocks; } }

        public List<Dictionary<Coordinate, CoreBlockExtra>> Circle
        { get { return m_circles; } }

        public Dictionary<Coordinate, CoreBlockExtra> BlockExtraDic
        { get { return m_blockExtraDic; } }

        public void Reset()
        {
            m_blockExtraDic.Clear();
            m_circles.Clear();
            m_beltMovedBlocks.Clear();
        }

        public void AddBeltBlock(CoreBlockExtra block)
        {
            // Dictionary.Add throws if a belt cell at the same coordinate is registered twice
            // before Reset.
            m_blockExtraDic.Add(block.Coord, block);
        }

        public void SortBeltBlock()
        {
            if (m_blockExtraDic.Count == 0)
                return;
            // SortSingle changes only m_circles, so enumerating m_blockExtraDic here stays valid.
            foreach (KeyValuePair<Coordinate, CoreBlockExtra> pair in m_blockExtraDic)
            {
                SortSingle(pair.Key);
            }
        }

        public bool CheckBeltMove()
        {
            bool result = false;
            // True whenever any belt cell is registered, whether or not loops were built.
            if (m_blockExtraDic.Count > 0)
                result = true;
            return result;
        }

        public void PerformBeltMove()
        {
            // Before a destination is overwritten, its block is kept here under that coordinate.
            // When the walk reaches that cell, it moves the saved block instead of the block just
            // placed there.
            Dictionary<Coordinate, CoreBlock> tempBlocks = new Dictionary<Coordinate, CoreBlock>();
            for (int i = 0; i < m_circles.Count; i++)
            {
                Dictionary<Coordinate, CoreBlockExtra> dictExtra = m_circles[i];
                foreach (KeyValuePair<Coordinate, CoreBlockExtra> pair in dictExtra)
                {
                    // Relies on each loop's cells being visited in chain order. Example with
                    // A→B→C→A: B's block is saved and A's block goes to B. The saved B block then
                    // goes to C, and the saved C block goes to A.
                    Coordinate originCoord = pair.Key;
                    CoreBlockExtra blockExtra = pair.Value;

                    CoreBlock realBlock = null;
                    if (tempBlocks.ContainsKey(originCoord))
                    {
                        realBlock = tempBlocks[originCoord];
                        tempBlocks.Remove(originCoord);
                    }
                    else
                        realBlock = m_pan[originCoord];

                    // An invalid NextCoord is only logged, and the move still proceeds.
                    if (!m_pan.IsValidCoord(blockExtra.NextCoord))
                        Debug.LogError("Invalid coord:" + blockExtra.NextCoord.ToString());
                    CoreBlock lastBlock = m_pan[blockExtra.NextCoord];
                    tempBlocks.Add(blockExtra.NextCoord, lastBlock);

                    m_pan.PlaceBlock(realBlock, blockExtra.NextCoord);
                    // Empty belt cells pass null to PlaceBlock, and only real blocks are recorded
                    // as moved.
                    if (realBlock != null)
                        m_beltMovedBlocks.Add(realBlock);
                }
            }
        }

        /// <summary>
        /// Follows NextCoord links from coord until it revisits a cell; a cell already in a loop is
        /// skipped, and a walk that reaches a loop built earlier takes it over, so each cell is in one loop.
        /// </summary>
        private void SortSingle(Coordinate coord)
        {
            bool isSorted = false;
            for (int i = 0; i < m_circles.Count; i++)
            {
                Dictionary<Coordinate, CoreBlockExtra> dict = m_circles[i];
                if (dict.ContainsKey(coord))
                {
                    isSorted = true;
                    break;
                }
            }

            if (!isSorted)
            {
                Dictionary<Coordinate, CoreBlockExtra> newCircle = new Dictionary<Coordinate, CoreBlockExtra>();
                Coordinate tempCoord = coord;
                // The walk stops when it returns to a cell already in this loop. Cells leading
                // into a cycle are kept too: for A→B→C→B, the loop holds A, B and C.
                while (!newCircle.ContainsKey(tempCoord))
                {
                    // A loop built earlier from a later cell of this chain is walked again from here.
                    int joined = FindCircle(tempCoord);
                    if (joined >= 0)
                        m_circles.RemoveAt(joined);
                    if (m_blockExtraDic.ContainsKey(tempCoord))
                    {
                        CoreBlockExtra beltBlock = m_blockExtraDic[tempCoord];
                        newCircle.Add(tempCoord, beltBlock);
                        tempCoord = beltBlock.NextCoord;
                    }
                    else
                    {
                        // A NextCoord with no registered belt cell ends the walk. Cells gathered
                        // so far are still kept as a loop.
                        Debug.LogError("Belt Setting Error !");
                        break;
                    }
                }
                if (newCircle.Count != 0)
                    m_circles.Add(newCircle);
                else
                    Debug.LogError("Belt Setting Error !");
            }
        }

        /// <summary>
        /// Returns the index of the loop holding coord, or -1 when no loop has it.
        /// </summary>
        private int FindCircle(Coordinate coord)
        {
            for (int i = 0; i < m_circles.Count; i++)
            {
                if (m_circles[i].ContainsKey(coord))
                    return i;
            }
            return -1;
        }
    }
}

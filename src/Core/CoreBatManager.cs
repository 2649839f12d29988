/*
 * Tracks bat blocks and plans one-step upward swaps for them in m_movedPairs, which maps board
 * coordinates to coordinates. CheckMove sorts the bats from top to bottom. For each bat it asks
 * the board's AutoMoveManager for an Upward target and swaps the two map entries, unless the
 * target's mapped cell holds a bat. Clear empties the map between checks, while Reset also forgets
 * the registered bats.
 */
using UnityEngine;
using PelviRio;
using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// 蝙蝠管理器
    /// </summary>
    public class CoreBatManager
    {
        private CoreBlockPan m_pan;
        private List<CoreBlock> m_batBlocks = new List<CoreBlock>();
        /// <summary>
        /// Each entry starts as an identity pair, key mapped to itself. After a swap, each of the
        /// two keys holds the other's previous value.
        /// </summary>
        private Dictionary<Coordinate, Coordinate> m_movedPairs = new Dictionary<Coordinate, Coordinate>();

        public CoreBatManager(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public Dictionary<Coordinate, Coordinate> MovedPairs
        {
            get { return m_movedPairs; }
        }

        public void AddBat(CoreBlock block)
        {
            m_batBlocks.Add(block);
        }

        public void RemoveBat(CoreBlock block)
        {
            m_batBlocks.Remove(block);
        }

        public void Reset()
        {
            Clear();
            m_batBlocks.Clear();
        }

        public void Clear()
        {
            m_movedPairs.Clear();
        }

        private void LazyInitPair(Coordinate c)
        {
            // An identity entry lets TrySwitchCoord read both keys unconditionally, and lets a
            // later swap build on values changed by an earlier one.
            if (!m_movedPairs.ContainsKey(c))
                m_movedPairs[c] = c;
        }

        private bool TrySwitchCoord(Coordinate from, Coordinate to)
        {
            bool movesToBat = false;
            // Reads the current mapped values, not the raw coordinates. Example: a bat at y=2 is
            // swapped with y=3, giving {2:3, 3:2}. A bat at y=1 then targets y=2, whose value is
            // 3, so the block checked is the one still standing at y=3 (the first bat), and the
            // swap is refused.
            Coordinate coordFrom = m_movedPairs[from];
            Coordinate coordTo = m_movedPairs[to];
            CoreBlock blockTo = m_pan[coordTo];
            if (!CoreDefine.IsBat(blockTo.ID))
            {
                // The swap is recorded only when the mapped target does not hold a bat, and the
                // method then returns true.
                m_movedPairs[from] = coordTo;
                m_movedPairs[to] = coordFrom;
                movesToBat = true;
            }
            else
                Debug.Log("Info: a bat tries to climb above another bat");
            return movesToBat;
        }

        private bool GenerateMovedPairs()
        {
            bool hasMap = false;
            for (int i = 0; i < m_batBlocks.Count; i++)
            {
                CoreBlock batBlock = m_batBlocks[i];
                List<Coordinate> canMoveCoords =
                    m_pan.AutoMoveManager.GetAutomoveCoords(batBlock.Coord, MovePattern.Upward);
                // The Upward pattern yields zero or one coordinate, so index 0 is the only
                // possible target.
                if (canMoveCoords.Count > 0)
                {
                    Coordinate coordFrom = batBlock.Coord;
                    Coordinate coordTo = canMoveCoords[0];
                    LazyInitPair(coordFrom);
                    LazyInitPair(coordTo);
                    if (TrySwitchCoord(coordFrom, coordTo))
                        hasMap = true;
                }
            }
            return hasMap;
        }

        public bool CheckMove()
        {
            // With no bats, nothing is sorted and no pairs are built.
            if (m_batBlocks.Count == 0)
                return false;
            SortBatBlocks();
            bool hasMove = GenerateMovedPairs();
            return hasMove;
        }

        /// <summary>
        /// higher blocks are handled first
        /// </summary>
        private void SortBatBlocks()
        {
            // The comparer returns 1 when b1 is lower, which sorts by descending y. Bats in the
            // same row compare equal, and List.Sort does not keep their order.
            m_batBlocks.Sort(delegate(CoreBlock b1, CoreBlock b2)
                {
                    int value = 0;
                    if (b1.Coord.y < b2.Coord.y)
                        value = 1;
                    else if (b1.Coord.y > b2.Coord.y)
                        value = -1;
                    return value;
                });
        }

        public void PerformMove()
        {
        }

        public void RoundEnd()
        {
        }
    }
}

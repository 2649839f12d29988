/*
 * Searches for a new arrangement of the board's relocatable blocks without moving anything for
 * good. Perform gathers the relocatable cells, bottom row first, and asks Deal for a random
 * arrangement that avoids lines of three. It places that arrangement on the board only long enough
 * for the board's own match and move checks, then puts every original block back. Only a passing
 * arrangement is copied into the relocation array, so the caller reads the result there after
 * Perform returns true; on false the array is left all null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.Core
{
    /// <summary>
    /// Shuffles the relocatable blocks into a board with no ready match and at least one move.
    /// Each try deals the blocks cell by cell, avoiding colours that would line up three with the
    /// cells already dealt, then asks the board itself whether the result has a move.
    /// </summary>
    public class CoreRelocator
    {
        /// <summary>
        /// Each try is a fresh random deal; after this many dead-ended or rejected deals, Perform
        /// gives up and returns false.
        /// </summary>
        const int MaxTries = 50;

        CoreBlockPan m_pan;
        CoreBlock[,] m_relocateArray = new CoreBlock[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];

        public CoreRelocator(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        /// <summary>
        /// The block each cell gets; null leaves the cell as it is.
        /// </summary>
        public CoreBlock[,] RelocateArray
        {
            get { return m_relocateArray; }
        }

        public void ClearArray()
        {
            // Allocates a new array instead of clearing the old one, so a reference taken earlier
            // from RelocateArray keeps its previous contents.
            m_relocateArray = new CoreBlock[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];
        }

        public void Reset()
        {
            ClearArray();
        }

        public bool Perform()
        {
            ClearArray();

            List<Coordinate> coords = new List<Coordinate>();
            List<CoreBlock> blocks = new List<CoreBlock>();
            // Rows are outer and columns inner, so cells are listed from row 0 upward, left to
            // right, and Deal fills them in this same order.
            for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
            {
                for (int i = 0; i < CoreDefine.PANWIDTH; i++)
                {
                    Coordinate c = new Coordinate(i, j);
                    if (m_pan.ValidCoords.Contains(c) && m_pan.CanRelocate(c))
                    {
                        coords.Add(c);
                        blocks.Add(m_pan[c]);
                    }
                }
            }

            if (blocks.Count < 3)
            {
                return false;
            }

            for (int t = 0; t < MaxTries; t++)
            {
                List<CoreBlock> dealt = Deal(coords, blocks);
                if (dealt == null)
                {
                    continue;
                }

                // Try the deal on the board, ask the board, then put everything back.
                for (int i = 0; i < coords.Count; i++)
                {
                    m_pan.PlaceBlock(dealt[i], coords[i]);
                }
                // HasMatch looks only at the dealt cells, and CheckValidMove runs only when no
                // ready match was found.
                bool good = !HasMatch(coords) && m_pan.CheckValidMove();
                // The original blocks go back before the result is used, so the board ends every
                // try as it started, whether the deal passed or not.
                for (int i = 0; i < coords.Count; i++)
                {
                    m_pan.PlaceBlock(blocks[i], coords[i]);
                }

                if (good)
                {
                    for (int i = 0; i < coords.Count; i++)
                    {
                        m_relocateArray[coords[i].x, coords[i].y] = dealt[i];
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gives each cell, in order, a random block from the remaining pool that would not
        /// complete three of a colour with cells already dealt or with fixed blocks. It returns
        /// null as soon as a cell has no fitting block, and the caller starts a new try, so there
        /// is no backtracking.
        /// </summary>
        List<CoreBlock> Deal(List<Coordinate> coords, List<CoreBlock> blocks)
        {
            List<CoreBlock> pool = new List<CoreBlock>(blocks);
            Dictionary<Coordinate, CoreBlock> placed = new Dictionary<Coordinate, CoreBlock>();
            List<CoreBlock> result = new List<CoreBlock>();
            for (int i = 0; i < coords.Count; i++)
            {
                Coordinate c = coords[i];
                List<CoreBlock> fits = new List<CoreBlock>();
                for (int k = 0; k < pool.Count; k++)
                {
                    if (!MakesLine(c, pool[k], placed))
                    {
                        fits.Add(pool[k]);
                    }
                }
                if (fits.Count == 0)
                {
                    return null;
                }
                CoreBlock pick = fits[Random.Range(0, fits.Count)];
                pool.Remove(pick);
                placed[c] = pick;
                result.Add(pick);
            }
            return result;
        }

        /// <summary>
        /// A cell already dealt gives its new block, and an off-board cell gives null; a cell that
        /// cannot be relocated gives the block fixed there, which the shuffle must also avoid
        /// lining up with.
        /// </summary>
        CoreBlock BlockAt(Coordinate c, Dictionary<Coordinate, CoreBlock> placed)
        {
            if (placed.ContainsKey(c))
            {
                return placed[c];
            }
            if (!CoreUtility.ValidCoordinate(c) || m_pan.CanRelocate(c))
            {
                // Relocatable cells not dealt yet are still open.
                return null;
            }
            return m_pan[c];
        }

        bool SameColor(CoreBlock a, CoreBlock b)
        {
            return a != null && b != null && a.CanMatch && b.CanMatch && a.MatchType == b.MatchType
                && CoreDefine.IsMatchable(a.ID) && CoreDefine.IsMatchable(b.ID);
        }

        bool MakesLine(Coordinate c, CoreBlock block, Dictionary<Coordinate, CoreBlock> placed)
        {
            // The six pairs are every way c can be the end or the middle of a straight three: two
            // to the left, two below, two to the right, two above, and one on each side
            // horizontally or vertically. For example, with red dealt at (0,0) and (1,0), a red
            // block is rejected at (2,0) by the first pair.
            Coordinate[][] lines =
            {
                new Coordinate[] { new Coordinate(c.x - 1, c.y), new Coordinate(c.x - 2, c.y) },
                new Coordinate[] { new Coordinate(c.x, c.y - 1), new Coordinate(c.x, c.y - 2) },
                new Coordinate[] { new Coordinate(c.x + 1, c.y), new Coordinate(c.x + 2, c.y) },
                new Coordinate[] { new Coordinate(c.x, c.y + 1), new Coordinate(c.x, c.y + 2) },
                new Coordinate[] { new Coordinate(c.x - 1, c.y), new Coordinate(c.x + 1, c.y) },
                new Coordinate[] { new Coordinate(c.x, c.y - 1), new Coordinate(c.x, c.y + 1) },
            };
            for (int i = 0; i < lines.Length; i++)
            {
                if (SameColor(block, BlockAt(lines[i][0], placed)) && SameColor(block, BlockAt(lines[i][1], placed)))
                {
                    return true;
                }
            }
            return false;
        }

        bool HasMatch(List<Coordinate> coords)
        {
            for (int i = 0; i < coords.Count; i++)
            {
                if (m_pan[coords[i]] != null && m_pan.CheckMatchSingle(coords[i]).Method != MatchMethod.None)
                {
                    return true;
                }
            }
            return false;
        }
    }
}

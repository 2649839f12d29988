/*
 * Holds what an elimination removed at one coordinate, together with the trigger that reached it,
 * and offers lookups over those removed elements. The constructor swaps a null element list for an
 * empty one. Because of that, both lookups can loop without null checks and simply return null
 * when nothing matches.
 */
using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// What one cell lost in an elimination, and the explosion that reached it (null for a plain
    /// match).
    /// </summary>
    public class EliminatedCoordInfo
    {
        Coordinate m_coord;
        List<BlockStatePair> m_eliminatedElements;
        TriggerInfo m_triggerInfo;

        public EliminatedCoordInfo(Coordinate coord, List<BlockStatePair> elements, TriggerInfo triggerInfo)
        {
            m_coord = coord;
            m_eliminatedElements = elements ?? new List<BlockStatePair>();
            m_triggerInfo = triggerInfo;
        }

        public Coordinate Coord
        {
            get { return m_coord; }
        }

        public List<BlockStatePair> EliminatedElements
        {
            get { return m_eliminatedElements; }
        }

        public TriggerInfo TriggerInfo
        {
            get { return m_triggerInfo; }
        }

        /// <summary>
        /// Scans the elements in list order and returns the first block that is a CoreBlock; any
        /// later CoreBlocks are ignored.
        /// </summary>
        public CoreBlock GetBlock()
        {
            for (int i = 0; i < m_eliminatedElements.Count; i++)
            {
                CoreBlock block = m_eliminatedElements[i].Block as CoreBlock;
                if (block != null)
                {
                    return block;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first element whose block is not a CorePanBlock, in list order, whatever
        /// other collectable type it is.
        /// </summary>
        public ICollectable GetExceptPanBlock()
        {
            for (int i = 0; i < m_eliminatedElements.Count; i++)
            {
                if (!(m_eliminatedElements[i].Block is CorePanBlock))
                {
                    return m_eliminatedElements[i].Block;
                }
            }
            return null;
        }
    }
}

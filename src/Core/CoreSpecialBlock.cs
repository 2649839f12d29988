/*
 * Tracks a block that covers several cells. CanCollect reports whether it can be taken by reading
 * the floor tiles under its cover cells on the board.
 */
using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// A multi-cell block buried under jam tiles; it is collected once no tile it covers is jam.
    /// </summary>
    public class CoreSpecialBlock : ICollectable
    {
        CoreBlockPan m_pan;
        BlockSpecialType m_type;
        /// <summary>
        /// Coordinate.Default until assigned; CanCollect does not use it.
        /// </summary>
        Coordinate m_coord = Coordinate.Default;
        List<Coordinate> m_coverCoords = new List<Coordinate>();

        public CoreSpecialBlock(CoreBlockPan pan, BlockSpecialType type)
        {
            m_pan = pan;
            m_type = type;
        }

        public BlockSpecialType Type
        {
            get { return m_type; }
        }

        public int ID
        {
            get { return (int)m_type; }
        }

        public Coordinate Coord
        {
            get { return m_coord; }
            set { m_coord = value; }
        }

        public List<Coordinate> CoverCoords
        {
            get { return m_coverCoords; }
            set { m_coverCoords = value; }
        }

        public bool CanCollect()
        {
            // A block with no cover cells is never collectable.
            if (m_coverCoords.Count == 0)
            {
                return false;
            }
            for (int i = 0; i < m_coverCoords.Count; i++)
            {
                Coordinate c = m_coverCoords[i];
                // Cover cells index the board array directly, so each must lie on the board; a
                // cell with no floor tile counts as clear.
                CorePanBlock panBlock = m_pan.PanBlockArray[c.x, c.y];
                if (panBlock != null && CoreDefine.IsJam(panBlock.ID))
                {
                    return false;
                }
            }
            return true;
        }
    }
}

namespace Garvibex.Core
{
    /// <summary>
    /// Where a cell's refill can come from, tried in order: straight above (for a transporter exit,
    /// its entrance), then above-left, then above-right. A cell under a transporter entrance gets
    /// nothing from above, since the entrance sends its blocks away.
    /// </summary>
    public class CoreCoordChain
    {
        static readonly Direction[] Order = { Direction.Up, Direction.Left, Direction.Right };

        CoreBlockPan m_pan;
        Coordinate m_coord;
        Coordinate[] m_parents = new Coordinate[3];

        public CoreCoordChain(CoreBlockPan pan, Coordinate coord)
        {
            m_pan = pan;
            m_coord = coord;
        }

        public void Init()
        {
            Coordinate up = new Coordinate(m_coord.x, m_coord.y + 1);
            if (m_pan.IsTransporterOutCoord(m_coord))
            {
                m_parents[0] = m_pan.GetTransportedCoord(m_coord);
            }
            else if (m_pan.IsTransporterInCoord(up))
            {
                m_parents[0] = Coordinate.Default;
            }
            else
            {
                m_parents[0] = up;
            }
            m_parents[1] = new Coordinate(m_coord.x - 1, m_coord.y + 1);
            m_parents[2] = new Coordinate(m_coord.x + 1, m_coord.y + 1);
        }

        static int IndexOf(Direction dir)
        {
            for (int i = 0; i < Order.Length; i++)
            {
                if (Order[i] == dir)
                {
                    return i;
                }
            }
            return -1;
        }

        public Coordinate GetNextCoord()
        {
            return m_parents[0];
        }

        public bool IsReachEnd(Direction dir)
        {
            int index = IndexOf(dir);
            return index < 0 || index >= Order.Length - 1;
        }

        public Direction GetNextDirection(Direction dir)
        {
            int index = IndexOf(dir);
            return index >= 0 && index < Order.Length - 1 ? Order[index + 1] : Direction.NotDeside;
        }

        public Coordinate GetParent(Direction dir)
        {
            int index = IndexOf(dir);
            return index >= 0 ? m_parents[index] : Coordinate.Default;
        }
    }
}

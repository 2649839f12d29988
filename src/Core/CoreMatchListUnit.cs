using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// A found match, or a request to eliminate, waiting for PreEliminate. A line match is
    /// classified from the runs through its centre block: five in a line, a row and a column
    /// crossing (L when the centre ends both runs, T otherwise), four in a row (FourH) or a column
    /// (FourV), three. A swapped pair that goes off without a line is Switch.
    /// </summary>
    public class CoreMatchListUnit
    {
        List<CoreBlock> m_matchList = new List<CoreBlock>();
        List<Coordinate> m_coords = new List<Coordinate>();
        CoreBlock[] m_triggerBlock = new CoreBlock[2];
        MatchMethod m_method = MatchMethod.None;
        TriggerType m_triggerType = TriggerType.SwitchMatch;
        BlockProperType m_triggerProperType = BlockProperType.None;
        Coordinate m_origin = Coordinate.Default;

        /// <summary>
        /// A line match: blocks lists the runs through center, center included.
        /// </summary>
        public CoreMatchListUnit(List<CoreBlock> blocks, CoreBlock center)
        {
            for (int i = 0; i < blocks.Count; i++)
            {
                if (blocks[i] != null && !m_matchList.Contains(blocks[i]))
                {
                    m_matchList.Add(blocks[i]);
                }
            }
            m_triggerBlock[0] = center;
            m_method = Classify(m_matchList, center);
        }

        /// <summary>
        /// Two blocks swapped that go off together: a five (first) with any block, or two special
        /// blocks. Its method is Switch, so AddMatchedUnit keeps it.
        /// </summary>
        public CoreMatchListUnit(CoreBlock block1, CoreBlock block2, TriggerType type)
        {
            m_triggerBlock[0] = block1;
            m_triggerBlock[1] = block2;
            m_matchList.Add(block1);
            m_matchList.Add(block2);
            m_triggerType = type;
            m_method = MatchMethod.Switch;
        }

        /// <summary>
        /// One block taken off the board (collected, or eaten by a mover).
        /// </summary>
        public CoreMatchListUnit(CoreBlock block, TriggerType type)
        {
            m_triggerBlock[0] = block;
            m_matchList.Add(block);
            m_triggerType = type;
        }

        /// <summary>
        /// An area hit by a skill or a prop, cast at origin.
        /// </summary>
        public CoreMatchListUnit(List<Coordinate> coords, TriggerType type, BlockProperType properType, Coordinate origin)
        {
            m_coords = new List<Coordinate>(coords);
            m_triggerType = type;
            m_triggerProperType = properType;
            m_origin = origin;
        }

        public List<CoreBlock> MatchList
        {
            get { return m_matchList; }
        }

        public List<Coordinate> Coords
        {
            get { return m_coords; }
        }

        public CoreBlock[] TriggerBlock
        {
            get { return m_triggerBlock; }
        }

        public MatchMethod Method
        {
            get { return m_method; }
        }

        public TriggerType TriggerType
        {
            get { return m_triggerType; }
            set { m_triggerType = value; }
        }

        public BlockProperType TriggerProperType
        {
            get { return m_triggerProperType; }
        }

        public CoreBlock GetOverlapedBlock(CoreMatchListUnit other)
        {
            for (int i = 0; i < m_matchList.Count; i++)
            {
                if (other.MatchList.Contains(m_matchList[i]))
                {
                    return m_matchList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Merges another match that shares a block with this one; the shared block becomes the
        /// centre and the shape is classified again.
        /// </summary>
        public void Append(CoreMatchListUnit other)
        {
            CoreBlock center = GetOverlapedBlock(other);
            for (int i = 0; i < other.MatchList.Count; i++)
            {
                if (!m_matchList.Contains(other.MatchList[i]))
                {
                    m_matchList.Add(other.MatchList[i]);
                }
            }
            if (center == null)
            {
                center = m_triggerBlock[0];
            }
            MatchMethod method = Classify(m_matchList, center);
            // A merge never makes the shape weaker than either part.
            if (Rank(other.Method) > Rank(method))
            {
                method = other.Method;
            }
            if (Rank(m_method) > Rank(method))
            {
                method = m_method;
            }
            m_method = method;
        }

        static int Rank(MatchMethod method)
        {
            switch (method)
            {
                case MatchMethod.MatchFive:
                    return 5;
                case MatchMethod.MatchT:
                case MatchMethod.MatchL:
                    return 4;
                case MatchMethod.MatchFourH:
                case MatchMethod.MatchFourV:
                    return 3;
                case MatchMethod.MatchThree:
                    return 2;
            }
            return 0;
        }

        static MatchMethod Classify(List<CoreBlock> blocks, CoreBlock center)
        {
            if (center == null)
            {
                return MatchMethod.None;
            }

            int minX = center.Coord.x, maxX = center.Coord.x;
            int minY = center.Coord.y, maxY = center.Coord.y;
            int rowCount = 0;
            int columnCount = 0;
            for (int i = 0; i < blocks.Count; i++)
            {
                Coordinate c = blocks[i].Coord;
                if (c.y == center.Coord.y)
                {
                    rowCount++;
                    if (c.x < minX) minX = c.x;
                    if (c.x > maxX) maxX = c.x;
                }
                if (c.x == center.Coord.x)
                {
                    columnCount++;
                    if (c.y < minY) minY = c.y;
                    if (c.y > maxY) maxY = c.y;
                }
            }

            if (rowCount >= 5 || columnCount >= 5)
            {
                return MatchMethod.MatchFive;
            }
            if (rowCount >= 3 && columnCount >= 3)
            {
                bool rowEnd = center.Coord.x == minX || center.Coord.x == maxX;
                bool columnEnd = center.Coord.y == minY || center.Coord.y == maxY;
                return (rowEnd && columnEnd) ? MatchMethod.MatchL : MatchMethod.MatchT;
            }
            if (rowCount == 4)
            {
                return MatchMethod.MatchFourH;
            }
            if (columnCount == 4)
            {
                return MatchMethod.MatchFourV;
            }
            if (rowCount == 3 || columnCount == 3)
            {
                return MatchMethod.MatchThree;
            }
            return MatchMethod.None;
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.Core
{
    /// <summary>
    /// The way one block falls in a refill. While the board searches (CalculatePath, Generate,
    /// CheckDepth) Nodes run in search order: Nodes[0] is the cell the block ends in, the last node
    /// the cell it starts from. DoBeforeHandler, called by the scene before it shows the fall, turns
    /// Nodes into travel order: Nodes[0] is then the block's previous position. Coords and Vector3s
    /// always give the cells in travel order, and TransPair the index pairs of transporter jumps in
    /// them.
    /// </summary>
    public class FallPath
    {
        CoreBlockPan m_pan;
        List<FallPathNode> m_nodes = new List<FallPathNode>();
        List<Coordinate> m_coords = new List<Coordinate>();
        List<Vector3> m_vector3s = new List<Vector3>();
        List<int[]> m_transPair = new List<int[]>();
        bool m_travelOrder = false;

        public CoreBlock FromBlock;
        public Coordinate RootCoord = Coordinate.Default;
        public int Depth;

        public FallPath(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public List<FallPathNode> Nodes
        {
            get { return m_nodes; }
        }

        public List<Coordinate> Coords
        {
            get
            {
                Refresh();
                return m_coords;
            }
        }

        public List<Vector3> Vector3s
        {
            get
            {
                Refresh();
                return m_vector3s;
            }
        }

        public List<int[]> TransPair
        {
            get
            {
                Refresh();
                return m_transPair;
            }
        }

        public void AddNode(FallPathNode node)
        {
            m_nodes.Add(node);
        }

        public void RemoveNode(FallPathNode node)
        {
            m_nodes.Remove(node);
        }

        /// <summary>
        /// Continues this path with another that starts where this one stopped; its block now
        /// falls all the way.
        /// </summary>
        public void MergePath(FallPath path)
        {
            for (int i = 0; i < path.Nodes.Count; i++)
            {
                m_nodes.Add(path.Nodes[i]);
            }
            FromBlock = path.FromBlock;
        }

        public bool CanFallCross(Coordinate coord)
        {
            return m_pan.CanFallCross(coord);
        }

        bool OnPath(Coordinate coord)
        {
            for (int i = 0; i < m_nodes.Count; i++)
            {
                if (m_nodes[i].Coord == coord)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A transporter entrance this path passes through.
        /// </summary>
        public bool IsTransIn(Coordinate coord)
        {
            return OnPath(coord) && m_pan.IsTransporterInCoord(coord);
        }

        /// <summary>
        /// A transporter entrance on this path that the block leaves straight downwards instead of
        /// through the transporter.
        /// </summary>
        public bool IsDownTransIn(Coordinate coord)
        {
            if (!IsTransIn(coord))
            {
                return false;
            }
            Coordinate below = new Coordinate(coord.x, coord.y - 1);
            return OnPath(below) && !OnPath(m_pan.GetTransportedCoord(coord));
        }

        /// <summary>
        /// The exit, on this path, of the transporter whose entrance is inType.
        /// </summary>
        public bool IsUpTransOut(TransporterType inType, Coordinate coord)
        {
            if (!CoreDefine.IsTransporterIn(inType) || !OnPath(coord) || !CoreUtility.ValidCoordinate(coord))
            {
                return false;
            }
            CorePanBlock panBlock = m_pan.PanBlockArray[coord.x, coord.y];
            return panBlock != null && (int)panBlock.TransporterType == (int)inType + 1;
        }

        /// <summary>
        /// Puts the nodes in travel order (once) and rebuilds the travel-order data before the fall
        /// is shown.
        /// </summary>
        public void DoBeforeHandler()
        {
            if (!m_travelOrder)
            {
                m_nodes.Reverse();
                m_travelOrder = true;
            }
            Refresh();
        }

        void Refresh()
        {
            m_coords.Clear();
            m_vector3s.Clear();
            m_transPair.Clear();
            for (int j = 0; j < m_nodes.Count; j++)
            {
                Coordinate c = m_nodes[m_travelOrder ? j : m_nodes.Count - 1 - j].Coord;
                m_coords.Add(c);
                Vector2 pos = CoreUtility.CoordinateToPosition(c);
                m_vector3s.Add(new Vector3(pos.x, pos.y, 0f));
            }
            for (int i = 0; i + 1 < m_coords.Count; i++)
            {
                Coordinate from = m_coords[i];
                Coordinate to = m_coords[i + 1];
                if (m_pan.IsTransporterInCoord(from) && m_pan.GetTransportedCoord(from) == to)
                {
                    m_transPair.Add(new int[] { i, i + 1 });
                }
            }
        }
    }
}

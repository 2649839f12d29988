/*
 * An extra piece that sits under a block, such as a bubble, at a given coordinate. The constructor
 * fills a new BlockExtraData from the manager's entry for the id, and computes NextCoord as the
 * coordinate plus the offset for the data's Direction.
 */
using PelviRio;
using UnityEngine;

namespace Garvibex.Core
{
    /// <summary>
    /// Block extra for the bottom block 
    /// For bubble currently
    /// </summary>
    public class CoreBlockExtra : ICollectable
    {
        CoreBlockPan m_pan;
        BlockExtraData m_blockExtraData;
        Coordinate m_coord;
        /// <summary>
        /// Computed only in the constructor, so assigning Coord later leaves NextCoord at the
        /// original neighbour.
        /// </summary>
        Coordinate m_nextCoord;
        public CoreBlockExtra(CoreBlockPan pan, int id, Coordinate coord)
        {
            m_pan = pan;
            var data = BlockExtraDataManager.Instance.GetData(id);
            m_blockExtraData = new BlockExtraData();
            m_blockExtraData.CopyDataFrom(data);
            m_coord = coord;

            Coordinate extraDir = CoreUtility.GetCoordOffset(m_blockExtraData.Direction);
            m_nextCoord = m_coord + extraDir;
        }

        public int ID
        {
            get
            {
                return m_blockExtraData.Id;
            }
        }

        public BlockExtraData ExtraData
        {
            get
            {
                return m_blockExtraData;
            }
        }

        public Coordinate Coord
        {
            get
            {
                return m_coord;
            }
            set
            {
                m_coord = value;
            }
        }

        public Coordinate NextCoord
        {
            get
            {
                return m_nextCoord;
            }
        }
    }
}

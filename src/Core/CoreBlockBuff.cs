/*
 * A buff piece on the board at a given coordinate: the constructor fills a new BlockBuffData from
 * the manager's entry for the id, ID reads through to that data, and Coord can be reassigned when
 * the piece moves.
 */
using PelviRio;
using UnityEngine;

namespace Garvibex.Core
{
    /// <summary>
    /// Block buff on the board
    /// </summary>
    public class CoreBlockBuff : ICollectable
    {
        BlockBuffData m_data;
        Coordinate m_coord;
       
        public CoreBlockBuff(int id, Coordinate coord)
        {
            var data = BlockBuffDataManager.Instance.GetData(id);
            m_data = new BlockBuffData();
            m_data.CopyDataFrom(data);
            m_coord = coord;
        }

        public int ID
        {
            get
            {
                return m_data.Id;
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

        public BlockBuffData Data
        {
            get
            {
                return m_data;
            }
        }
    }
}

using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// Trigger infomation
    /// </summary>
    public class TriggerInput
    {
        Coordinate m_coord;
        /// <summary>
        /// Actually it is same as m_coord, but avoid many
        /// acessing the whole block
        /// </summary>
        public CoreBlock Block;
        public int MatchID;
        public int Count;
        public BlockSize Size = new BlockSize(0, 0);

        public TriggerInput(CoreBlock block, int count)
        {
            Block = block;
            Count = count;
            // MatchID -1 means the input is not tied to a match; only the matchId constructors set
            // another value.
            MatchID = -1;
        }

        public TriggerInput(CoreBlock block, int count, BlockSize size)
        {
            Block = block;
            Count = count;
            Size = size;
            MatchID = -1;
        }

        public TriggerInput(Coordinate coord, CoreBlock block, int count)
        {
            m_coord = coord;
            Block = block;
            Count = count;
            MatchID = -1;
        }

        public TriggerInput(Coordinate coord, CoreBlock block, int count, BlockSize size)
        {
            m_coord = coord;
            Block = block;
            Count = count;
            Size = size;
            MatchID = -1;
        }

        public TriggerInput()
        {
            MatchID = -1;
        }

        public TriggerInput(CoreBlock block, int count, int matchId)
        {
            Block = block;
            Count = count;
            MatchID = matchId;
        }

        public TriggerInput(Coordinate coord, CoreBlock block, int count, int matchId)
        {
            m_coord = coord;
            Block = block;
            Count = count;
            MatchID = matchId;
        }

        /// <summary>
        /// A live block's own coordinate wins over the stored one, so the setter has no effect
        /// while Block is set.
        /// </summary>
        public Coordinate Coord
        {
            get
            {
                if (Block == null)
                {
                    return m_coord;
                }
                else
                {
                    return Block.Coord;
                }
            }
            set
            {
                m_coord = value;
            }
        }
    }

    /// <summary>
    /// Trigger result
    /// Not in pan , but visitable
    /// </summary>
    public class TriggerOutput
    {
        /// <summary>
        /// Mark bom eliminate a single block . Who dose not have a block
        /// </summary>
        public List<Coordinate> Coords;
        /// <summary>
        /// Mark bom eliminate a single block . Who dose have a block
        /// </summary>
        public List<CoreBlock> Blocks;
        /// <summary>
        /// Infomation refence to pan data 
        /// </summary>
        public List<CorePanBlock> PanBlocks;
    }
}

using UnityEngine;

namespace Garvibex.Core
{
    /// <summary>
    /// The floor tile of a cell, under the block. It keeps its own copy of the tile data, because
    /// a hit peels its layers (jam) one by one.
    /// </summary>
    public class CorePanBlock : ICollectable
    {
        int m_id;
        Coordinate m_coord;
        PanBlockData m_panData;
        TransporterType m_transporterType;
        TransporterData m_transporterData;
        bool m_isJuicePrepared;

        public CorePanBlock(int panId, int transporterId, Coordinate coord)
        {
            m_coord = coord;
            m_transporterType = (TransporterType)transporterId;
            m_transporterData = TransporterDataManager.Instance.GetData(transporterId);
            SetData(panId);
        }

        public int ID
        {
            get { return m_id; }
        }

        public PanBlockType Type
        {
            get { return (PanBlockType)m_id; }
        }

        public Coordinate Coord
        {
            get { return m_coord; }
        }

        public PanBlockData PanData
        {
            get { return m_panData; }
        }

        public TransporterType TransporterType
        {
            get { return m_transporterType; }
        }

        public TransporterData TransporterData
        {
            get { return m_transporterData; }
        }

        /// <summary>
        /// Marked by the juice manager: the tile turns to juice when it is hit.
        /// </summary>
        public bool IsJuicePrepared
        {
            get { return m_isJuicePrepared; }
            set { m_isJuicePrepared = value; }
        }

        void SetData(int panId)
        {
            m_id = panId;
            m_panData = new PanBlockData();
            PanBlockData template = PanBlockDataManager.Instance.GetData(panId);
            if (template != null)
            {
                m_panData.CopyDataFrom(template);
            }
            else
            {
                Debug.LogError("PanBlockData not found : " + panId);
            }
        }

        public void PlacePanBlock(Coordinate coord)
        {
            m_coord = coord;
        }

        /// <summary>
        /// Peels one layer, or every layer with the fan. True when no layer is left.
        /// </summary>
        public bool Eliminate(bool useFan)
        {
            CoreEliminateData data = m_panData.EliminateData;
            if (data.EliminateArg1 < 0)
            {
                return false;
            }
            int consume = useFan ? data.EliminateArg1 : 1;
            data.EliminateArg1 -= consume;
            if (data.EliminateArg1 <= 0)
            {
                data.EliminateArg1 = 0;
                return true;
            }
            return false;
        }

        public void ChangeToType(PanBlockType type)
        {
            SetData((int)type);
            m_isJuicePrepared = false;
        }

        /// <summary>
        /// A tile that is part of the board but holds no block (walls, spaces).
        /// </summary>
        public bool IsObstacle()
        {
            return Type != PanBlockType.Empty && !m_panData.CanPlaceBlock;
        }
    }
}

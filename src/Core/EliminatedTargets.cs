using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// What one eliminate unit really hit, for the view: an info for every listed cell, the
    /// explosion groups in the unit's order, the special blocks it left, and the count of what it
    /// destroyed.
    /// </summary>
    public class EliminatedTargets
    {
        Dictionary<Coordinate, EliminatedCoordInfo> m_eliminatedInfos = new Dictionary<Coordinate, EliminatedCoordInfo>();
        List<Coordinate> m_normalPairs = new List<Coordinate>();
        List<TriggerExplodePair> m_triggerExpPairs = new List<TriggerExplodePair>();
        List<CoreBlock> m_generateBlocks = new List<CoreBlock>();
        CoreBlockCounter m_counter;

        public EliminatedTargets(CoreBlockPan pan)
        {
            m_counter = new CoreBlockCounter(pan);
        }

        public Dictionary<Coordinate, EliminatedCoordInfo> EliminatedInfos
        {
            get { return m_eliminatedInfos; }
        }

        public List<Coordinate> NormalPairs
        {
            get { return m_normalPairs; }
        }

        public List<TriggerExplodePair> TriggerExpPairs
        {
            get { return m_triggerExpPairs; }
        }

        public List<CoreBlock> GenerateBlocks
        {
            get { return m_generateBlocks; }
        }

        public CoreBlockCounter Counter
        {
            get { return m_counter; }
        }

        public void AddNormalInfo(EliminatedCoordInfo info)
        {
            if (!m_normalPairs.Contains(info.Coord))
            {
                m_normalPairs.Add(info.Coord);
            }
            AddInfo(info);
        }

        /// <summary>
        /// One explosion group: each origin with the cells its explosion hit (the origin's own
        /// cell is kept only as an info).
        /// </summary>
        public void AddTriggerInfos(List<TriggerInfo> parents, Dictionary<TriggerInfo, List<EliminatedCoordInfo>> results)
        {
            Dictionary<TriggerInfo, List<Coordinate>> pair = new Dictionary<TriggerInfo, List<Coordinate>>();
            foreach (KeyValuePair<TriggerInfo, List<EliminatedCoordInfo>> item in results)
            {
                List<Coordinate> coords = new List<Coordinate>();
                for (int i = 0; i < item.Value.Count; i++)
                {
                    EliminatedCoordInfo info = item.Value[i];
                    AddInfo(info);
                    if (info.Coord != item.Key.Coord && !coords.Contains(info.Coord))
                    {
                        coords.Add(info.Coord);
                    }
                }
                pair.Add(item.Key, coords);
            }
            m_triggerExpPairs.Add(new TriggerExplodePair(pair, new List<TriggerInfo>(parents)));
        }

        void AddInfo(EliminatedCoordInfo info)
        {
            m_eliminatedInfos[info.Coord] = info;
            for (int i = 0; i < info.EliminatedElements.Count; i++)
            {
                BlockStatePair pair = info.EliminatedElements[i];
                m_counter.AddBlock(pair.Block, pair.IsDestroy);
            }
        }
    }
}

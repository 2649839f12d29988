/*
 * Holds the plan and outcome of one elimination. Cells to clear go in through AddNormalPair,
 * explosion groups through AddTriggerPair, and the shape and swap kind through the public Method
 * and SwitchType fields. Once elimination has run, its results arrive through AddNormalInfos and
 * AddTriggerInfos and land in one EliminatedTargets, whose counter Counter forwards. The pan given
 * to the constructor is only passed on to that EliminatedTargets.
 */
using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// The elimination planned for one match unit: cells cleared directly, explosion groups, and,
    /// once Eliminate has run, what was really hit (EliTarget) and counted (Counter).
    /// </summary>
    public class CoreEliminateUnit
    {
        TriggerType m_triggerType;
        BlockProperType m_triggerProperType;
        List<Coordinate> m_normalPairs = new List<Coordinate>();
        List<TriggerExplodePair> m_triggerPairs = new List<TriggerExplodePair>();
        List<ICollectable> m_fiveMatchableBlocks = new List<ICollectable>();
        CoreBlock[] m_triggerBlock = new CoreBlock[2];
        EliminatedTargets m_eliTarget;

        public CoreBlock GeneratedBlock;
        /// <summary>
        /// Stays None until the caller copies a shape in; GeneratedBlock likewise starts null.
        /// </summary>
        public MatchMethod Method = MatchMethod.None;
        public SwitchType SwitchType = SwitchType.None;

        public CoreEliminateUnit(TriggerType triggerType, BlockProperType properType, CoreBlockPan pan)
        {
            m_triggerType = triggerType;
            m_triggerProperType = properType;
            m_eliTarget = new EliminatedTargets(pan);
        }

        public TriggerType TriggerType
        {
            get { return m_triggerType; }
        }

        public List<Coordinate> NormalPairs
        {
            get { return m_normalPairs; }
        }

        public List<TriggerExplodePair> TriggerPairs
        {
            get { return m_triggerPairs; }
        }

        public List<ICollectable> FiveMatchableBlocks
        {
            get { return m_fiveMatchableBlocks; }
        }

        public CoreBlock[] TriggerBlock
        {
            get { return m_triggerBlock; }
        }

        public EliminatedTargets EliTarget
        {
            get { return m_eliTarget; }
        }

        public CoreBlockCounter Counter
        {
            get { return m_eliTarget.Counter; }
        }

        /// <summary>
        /// The fan prop clears every layer at once.
        /// </summary>
        public bool IsUseFan()
        {
            return m_triggerProperType == BlockProperType.Fan;
        }

        public void AddNormalPair(Coordinate coord)
        {
            // Coordinate equality drops a cell listed twice, so a cell shared by two overlapping
            // runs is cleared once.
            if (!m_normalPairs.Contains(coord))
            {
                m_normalPairs.Add(coord);
            }
        }

        public void AddTriggerPair(TriggerExplodePair pair)
        {
            // Unlike normal pairs, trigger pairs are appended without a duplicate check.
            m_triggerPairs.Add(pair);
        }

        public void AddNormalInfos(List<EliminatedCoordInfo> infos)
        {
            // Each info is added in list order; an empty list changes nothing.
            for (int i = 0; i < infos.Count; i++)
            {
                m_eliTarget.AddNormalInfo(infos[i]);
            }
        }

        public void AddTriggerInfos(List<TriggerInfo> parents, Dictionary<TriggerInfo, List<EliminatedCoordInfo>> results)
        {
            m_eliTarget.AddTriggerInfos(parents, results);
        }
    }
}

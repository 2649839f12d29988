using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// Score rules: a base score per match shape, the score of a special block going off, and the
    /// colours an enemy skill has turned negative (counted, since several skills may stack).
    /// </summary>
    public class CoreCounter
    {
        CoreBlockPan m_pan;
        Dictionary<MatchType, int> m_reverseCount = new Dictionary<MatchType, int>();

        public CoreCounter(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public void Reset()
        {
            m_reverseCount.Clear();
        }

        /// <summary>
        /// Score states last until the skill that set them is released, not per round.
        /// </summary>
        public void RoundEnd()
        {
        }

        public int GetMatchScore(MatchMethod method)
        {
            switch (method)
            {
                case MatchMethod.MatchThree:
                    return 30;
                case MatchMethod.MatchFourH:
                case MatchMethod.MatchFourV:
                    return 60;
                case MatchMethod.MatchL:
                case MatchMethod.MatchT:
                    return 90;
                case MatchMethod.MatchFive:
                    return 150;
            }
            return 0;
        }

        public int FetchTriggerScore(int blockId)
        {
            if (CoreDefine.IsFive(blockId))
            {
                return 200;
            }
            if (CoreDefine.IsT(blockId) || CoreDefine.IsL(blockId))
            {
                return 120;
            }
            if (CoreDefine.IsFour(blockId))
            {
                return 80;
            }
            return 0;
        }

        public bool NeedReverseScore(MatchType type)
        {
            int count;
            return m_reverseCount.TryGetValue(type, out count) && count > 0;
        }

        public void ChangeScoreState(MatchType type, ScoreChangeType change)
        {
            if (!m_reverseCount.ContainsKey(type))
            {
                m_reverseCount.Add(type, 0);
            }
            if (change == ScoreChangeType.Decrease)
            {
                m_reverseCount[type]++;
            }
            else if (m_reverseCount[type] > 0)
            {
                m_reverseCount[type]--;
            }
        }
    }
}

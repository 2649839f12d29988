/*
 * Keeps a list of shield blocks per colour, keyed by the colour each shield type maps to.
 * AddShield and RemoveShield maintain the lists. IsBlockedByShield answers for a block id by
 * looking up its colour in the block table and checking that colour for a non-empty list.
 */
using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// Shield blocks: while a shield of a colour is on the board, blocks of that colour that are
    /// destroyed are not counted for the battle.
    /// </summary>
    public class CoreShieldManager
    {
        CoreBlockPan m_pan;
        Dictionary<MatchType, List<CoreBlock>> m_shieldDict = new Dictionary<MatchType, List<CoreBlock>>();

        public CoreShieldManager(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public Dictionary<MatchType, List<CoreBlock>> ShieldDict
        {
            get { return m_shieldDict; }
        }

        public void Reset()
        {
            m_shieldDict.Clear();
        }

        public void AddShield(CoreBlock block)
        {
            MatchType type = CoreDefine.ShieldTypeToMatchType(block.Type);
            if (!m_shieldDict.ContainsKey(type))
            {
                m_shieldDict.Add(type, new List<CoreBlock>());
            }
            if (!m_shieldDict[type].Contains(block))
            {
                m_shieldDict[type].Add(block);
            }
        }

        public void RemoveShield(CoreBlock block)
        {
            // Searches every colour, so the caller need not know the shield's type. A list emptied
            // this way stays in the dictionary, which is why IsBlockedByShield tests Count rather
            // than only the key.
            foreach (KeyValuePair<MatchType, List<CoreBlock>> item in m_shieldDict)
            {
                item.Value.Remove(block);
            }
        }

        public bool IsBlockedByShield(int blockId)
        {
            if (!CoreDefine.IsBlock(blockId))
            {
                return false;
            }
            BlockInstanceData data = BlockInstanceDataManager.Instance.GetData(blockId);
            if (data == null || !CoreDefine.IsMatchable(data.MatchData.MatchType))
            {
                return false;
            }
            List<CoreBlock> shields;
            return m_shieldDict.TryGetValue(data.MatchData.MatchType, out shields) && shields.Count != 0;
        }
    }
}

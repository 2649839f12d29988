/*
 * Keeps a list of crystal blocks. HandlerAllCrystal rewrites each crystal's match data, effect
 * data and names to a type the board picks for that cell. CheckCrystal reports whether any crystal
 * is tracked.
 */
using UnityEngine;
using PelviRio;
using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// 水晶方块
    /// </summary>
    public class CoreCrystalManager
    {
        private CoreBlockPan m_pan;
        private List<CoreBlock> m_crystalList = new List<CoreBlock>();

        public CoreCrystalManager(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public List<CoreBlock> CrystalList
        { get { return m_crystalList; } }

        public void Reset()
        {
            m_crystalList.Clear();
        }

        public void AddCrystal(CoreBlock block)
        {
            m_crystalList.Add(block);
        }

        public void RemoveCrystal(CoreBlock block)
        {
            m_crystalList.Remove(block);
        }

        private void ChangeToUniqueType(CoreBlock block)
        {
            // The chosen type comes from the board's GetUniqueType for the crystal's coordinate,
            // and its data is fetched from BlockInstanceDataManager.
            int uniqueType = m_pan.GetUniqueType(block.Coord);
            BlockInstanceData uniqueData = BlockInstanceDataManager.Instance.GetData(uniqueType);
            block.Data.MatchData.CopyDataFrom(uniqueData.MatchData);
            block.Data.EffectData.CopyDataFrom(uniqueData.EffectData);
            // Both names are built from the chosen MatchType, with "Block_Crystal_" and
            // "Ani_Crystal_" as prefixes.
            block.Data.Name = "Block_Crystal_" + uniqueData.MatchData.MatchType.ToString();
            block.Data.AniName = "Ani_Crystal_" + uniqueData.MatchData.MatchType.ToString();
        }

        public void HandlerAllCrystal()
        {
            // Crystals are handled one at a time in list order.
            for (int i = 0; i < m_crystalList.Count; i++)
            {
                CoreBlock currBlcok = m_crystalList[i];
                ChangeToUniqueType(currBlcok);
            }
        }

        public bool CheckCrystal()
        {
            return (CrystalList.Count != 0);
        }
    }
}

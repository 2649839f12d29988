/*
 * Describes how a level scene is unlocked: the scene, an unlock type, and the coin, star and
 * land-index values it requires, read from one CSV row.
 */
using UnityEngine;

namespace Garvibex
{
    public class UnLockLevelData : CSVData
    {
        private LevelScene                  m_UnLockLevelScene;
        private UnLockType                  m_UnLockType;
        private int                         m_NeedCoin;
        private int                         m_NeedStar;
        private int                         m_NeedLevelLandIndex;

        public LevelScene   UnLockLevelScene { get { return m_UnLockLevelScene; } }
        public UnLockType   UnLockType { get { return m_UnLockType; } }
        public int          NeedCoin { get { return m_NeedCoin; } }
        public int          NeedStar { get { return m_NeedStar; } }
        public int          NeedLevelLandIndex { get { return m_NeedLevelLandIndex; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool bResult = true;

            CSVUtility CSVUtility = new CSVUtility(ItemData);
            m_Id = CSVUtility.GetInt;
            // Scene and unlock type come from integer columns cast directly to their enums. The
            // column order is id, scene, type, coin, star, land index, and reordering these reads
            // remaps the columns.
            m_UnLockLevelScene = (LevelScene)CSVUtility.GetInt;
            m_UnLockType = (UnLockType)CSVUtility.GetInt;
            m_NeedCoin = CSVUtility.GetInt;
            m_NeedStar = CSVUtility.GetInt;
            m_NeedLevelLandIndex = CSVUtility.GetInt;

            return bResult;
        }
    }
}

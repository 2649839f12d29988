/*
 * One feature-unlock row: the feature type, the level index it needs, and an icon and text for it.
 * UnLockFuncDataManager finds rows by type and compares NeedLevelIndex with the player's current
 * level.
 */
using UnityEngine;

namespace Garvibex
{
    public class UnLockFuncData : CSVData
    {
        private UnLockFuncType              m_UnLockFuncType;
        private int                         m_NeedLevelIndex;
        private string                      m_UnLockFuncIcon;
        private string                      m_UnLockFuncText;

        public UnLockFuncType UnLockFuncType { get { return m_UnLockFuncType; } }
        public int NeedLevelIndex { get { return m_NeedLevelIndex; } }
        public string UnLockFuncIcon { get { return m_UnLockFuncIcon; } }
        public string UnLockFuncText { get { return m_UnLockFuncText; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool bResult = true;

            CSVUtility CSVUtility = new CSVUtility(ItemData);
            m_Id = CSVUtility.GetInt;
            // The type comes from an integer column cast directly to UnLockFuncType.
            m_UnLockFuncType = (UnLockFuncType)CSVUtility.GetInt;
            m_NeedLevelIndex = CSVUtility.GetInt;
            m_UnLockFuncIcon = CSVUtility.GetString;
            m_UnLockFuncText = CSVUtility.GetString;

            return bResult;
        }
    }
}

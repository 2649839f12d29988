/*
 * Describes a quest row tied to a level scene. Parsing one CSV row yields the scene, a needed
 * count, one reward item and an icon name, all read-only afterwards.
 */
using UnityEngine;

namespace Garvibex
{
    public class StarQuestData : CSVData
    {
        private LevelScene                  m_LevelScene;
        private int                         m_NeedCount;
        /// <summary>
        /// Starts as an empty UserItemData, so Reward is non-null before parsing. ParseCSV then
        /// replaces it with whatever GetT returns.
        /// </summary>
        private UserItemData                m_Reward = new UserItemData();
        private string                      m_IconName;

        public LevelScene   LevelScene { get { return m_LevelScene; } }
        public int          NeedCount { get { return m_NeedCount; } }
        public UserItemData Reward { get { return m_Reward; } }
        public string IconName { get { return m_IconName; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool bResult = true;

            CSVUtility CSVUtility = new CSVUtility(ItemData);
            m_Id = CSVUtility.GetInt;
            // The scene column is an integer cast straight to LevelScene.
            m_LevelScene = (LevelScene)CSVUtility.GetInt;
            m_NeedCount = CSVUtility.GetInt;
            m_Reward = CSVUtility.GetT<UserItemData>();
            m_IconName = CSVUtility.GetString;

            return bResult;
        }
    }
}

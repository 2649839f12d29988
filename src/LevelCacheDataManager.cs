/*
 * Looks up the lists of asset names a level should preload, from a table keyed by level id.
 * LevelCacheData reads one CSV row into three string lists. LevelCacheDataManager is reached
 * through its static Instance and picks which list to hand out from the AssetManager cache mode.
 */
using System.Collections.Generic;
using PelviRio;

namespace Garvibex
{
    public class LevelCacheDataManager : GameDataBase<LevelCacheData>
    {
        LevelCacheDataManager() { }
        private static LevelCacheDataManager m_Instance = new LevelCacheDataManager();
        public static LevelCacheDataManager Instance { get { return m_Instance; } }

        /// <summary>
        /// Returns the high list under CacheAll and the normal list under CacheInScene. For any
        /// other mode, or when no row exists for the level, it returns a new empty list. A found
        /// list is the row's own list object, so changes to it alter the stored row.
        /// </summary>
        public List<string> GetCacheList(Level level)
        {
            List<string> retList = new List<string>();
            LevelCacheData data = GetData((int)level);

            if (data != null)
            {
                if (Singleton<AssetManager>.Instance.CacheType == AssetCacheType.CacheAll)
                {
                    retList = data.HighCacheData;
                }
                else if (Singleton<AssetManager>.Instance.CacheType == AssetCacheType.CacheInScene)
                {
                    retList = data.NormalCacheData;
                }
            }

            return retList;
        }

        public List<string> GetSpriteCacheList(Level level)
        {
            List<string> retList = new List<string>();
            LevelCacheData data = GetData((int)level);

            if (data != null)
            {
                retList = data.SpriteCacheData;
            }

            return retList;
        }
    }

    public class LevelCacheData : PelviRio.CSVData
    {
        private List<string> m_HighCacheData = new List<string>();
        private List<string> m_NormalCacheData = new List<string>();
        private List<string> m_SpriteCacheData = new List<string>();

        public LevelCacheData() { }

        public List<string> HighCacheData { get { return m_HighCacheData; } }
        public List<string> NormalCacheData { get { return m_NormalCacheData; } }
        public List<string> SpriteCacheData { get { return m_SpriteCacheData; } }

        /// <summary>
        /// Columns are read in this order: id, then the high, normal and sprite lists, so the CSV
        /// layout must match this sequence.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;  //读取成功
            PelviRio.CSVUtility csvutility = new PelviRio.CSVUtility(ItemData);

            m_Id = csvutility.GetInt;

            m_HighCacheData = csvutility.GetStringList;
            m_NormalCacheData = csvutility.GetStringList;
            m_SpriteCacheData = csvutility.GetStringList;

            return ret;
        }
    }
}

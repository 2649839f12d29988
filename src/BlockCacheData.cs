using System.Collections.Generic;

namespace Garvibex
{
    /// <summary>
    /// Extra prefabs and sprites to cache for a block, keyed by the block's id.
    /// </summary>
    public class BlockCacheData : CSVData
    {
        private List<string> m_CachePrefab = new List<string>();
        private List<string> m_CacheSprite = new List<string>();

        public List<string> CachePrefab { get { return m_CachePrefab; } }
        public List<string> CacheSprite { get { return m_CacheSprite; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_CachePrefab = csv.GetStringList;
            m_CacheSprite = csv.GetStringList;
            return ret;
        }
    }
}

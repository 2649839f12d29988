/*
 * Holds the singleton table of block instance rows and lets callers test whether an id was loaded
 * before they fetch it.
 */
using PelviRio;

namespace Garvibex
{
    public class BlockInstanceDataManager : GameDataBase<BlockInstanceData>
    {
        private BlockInstanceDataManager()
        {
        }

        private static BlockInstanceDataManager m_Instance = new BlockInstanceDataManager();

        /// <summary>
        /// True only when the id is a key of the loaded table.
        /// </summary>
        public bool ContainsKey(int id)
        {
            if (m_DataList.ContainsKey(id))
            {
                return true;
            }
            return false;
        }

        public static BlockInstanceDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

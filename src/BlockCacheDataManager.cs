/*
 * Holds the singleton table of block cache rows, reached only through the static Instance
 * property.
 */
namespace Garvibex
{
    public class BlockCacheDataManager : GameDataBase<BlockCacheData>
    {
        private BlockCacheDataManager()
        {
        }

        private static BlockCacheDataManager m_instance = new BlockCacheDataManager();

        public static BlockCacheDataManager Instance
        {
            get { return m_instance; }
        }
    }
}

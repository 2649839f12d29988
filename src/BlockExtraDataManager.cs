/*
 * Holds the singleton table of block extra rows, reached only through the static Instance
 * property.
 */
namespace Garvibex
{
    public class BlockExtraDataManager : GameDataBase<BlockExtraData>
    {
        private BlockExtraDataManager()
        {
        }

        private static BlockExtraDataManager m_Instance = new BlockExtraDataManager();

        public static BlockExtraDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

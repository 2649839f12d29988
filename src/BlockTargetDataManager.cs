/*
 * Exposes the single shared BlockTargetData table through Instance; the private constructor stops
 * any other instance being made.
 */
namespace Garvibex
{
    /// <summary>
    /// Singleton table of block targets.
    /// </summary>
    public class BlockTargetDataManager : GameDataBase<BlockTargetData>
    {
        private BlockTargetDataManager()
        {
        }

        private static BlockTargetDataManager m_Instance = new BlockTargetDataManager();

        public static BlockTargetDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

/*
 * Exposes the one shared BlockObstacleData table through Instance; the private constructor keeps
 * m_Instance, made at class initialisation, the only instance.
 */
namespace Garvibex
{
    /// <summary>
    /// Singleton table of block obstacles.
    /// </summary>
    public class BlockObstacleDataManager : GameDataBase<BlockObstacleData>
    {
        private BlockObstacleDataManager()
        {
        }

        private static BlockObstacleDataManager m_Instance = new BlockObstacleDataManager();

        public static BlockObstacleDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

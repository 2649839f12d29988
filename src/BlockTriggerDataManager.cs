namespace Garvibex
{
    /// <summary>
    /// Singleton table of the "BlockTriggerData" rows, keyed by Id.
    /// </summary>
    public class BlockTriggerDataManager : GameDataBase<CoreBlockTriggerData>
    {
        private BlockTriggerDataManager()
        {
        }

        private static BlockTriggerDataManager m_Instance = new BlockTriggerDataManager();

        public static BlockTriggerDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

namespace Garvibex
{
    /// <summary>
    /// Singleton table of the "BlockSpecialData" rows, keyed by Id.
    /// </summary>
    public class BlockSpecialDataManager : GameDataBase<CoreBlockSpecialData>
    {
        private BlockSpecialDataManager()
        {
        }

        private static BlockSpecialDataManager m_Instance = new BlockSpecialDataManager();

        public static BlockSpecialDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

namespace Garvibex
{
    /// <summary>
    /// Singleton table of the "TransporterData" rows, keyed by Id.
    /// </summary>
    public class TransporterDataManager : GameDataBase<TransporterData>
    {
        private TransporterDataManager()
        {
        }

        private static TransporterDataManager m_Instance = new TransporterDataManager();

        public static TransporterDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

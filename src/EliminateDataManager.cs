namespace Garvibex
{
    /// <summary>
    /// Singleton table of the "EliminateData" rows, keyed by Id.
    /// </summary>
    public class EliminateDataManager : GameDataBase<CoreEliminateData>
    {
        private EliminateDataManager()
        {
        }

        private static EliminateDataManager m_Instance = new EliminateDataManager();

        public static EliminateDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

namespace Garvibex
{
    /// <summary>
    /// Singleton table of the "ExplodeData" rows, keyed by Id.
    /// </summary>
    public class ExplodeDataManager : GameDataBase<CoreExplodeData>
    {
        private ExplodeDataManager()
        {
        }

        private static ExplodeDataManager m_Instance = new ExplodeDataManager();

        public static ExplodeDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

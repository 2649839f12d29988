namespace Garvibex
{
    /// <summary>
    /// Singleton table of the "MatchData" rows, keyed by Id.
    /// </summary>
    public class MatchDataManager : GameDataBase<CoreMatchData>
    {
        private MatchDataManager()
        {
        }

        private static MatchDataManager m_Instance = new MatchDataManager();

        public static MatchDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

namespace Garvibex
{
    /// <summary>
    /// Singleton table of the "TurnData" rows, keyed by Id.
    /// </summary>
    public class TurnDataManager : GameDataBase<CoreTurnData>
    {
        private TurnDataManager()
        {
        }

        private static TurnDataManager m_Instance = new TurnDataManager();

        public static TurnDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

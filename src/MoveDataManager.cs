namespace Garvibex
{
    /// <summary>
    /// Singleton table of the "MoveData" rows, keyed by Id.
    /// </summary>
    public class MoveDataManager : GameDataBase<CoreMoveData>
    {
        private MoveDataManager()
        {
        }

        private static MoveDataManager m_Instance = new MoveDataManager();

        public static MoveDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

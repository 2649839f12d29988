namespace Garvibex
{
    /// <summary>
    /// Singleton table of the "PanBlockData" rows, keyed by Id.
    /// </summary>
    public class PanBlockDataManager : GameDataBase<PanBlockData>
    {
        private PanBlockDataManager()
        {
        }

        private static PanBlockDataManager m_Instance = new PanBlockDataManager();

        public static PanBlockDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

namespace Garvibex
{
    /// <summary>
    /// Singleton table of character models and their animation timings.
    /// </summary>
    public class CharModelDataManager : GameDataBase<CharModelData>
    {
        private CharModelDataManager()
        {
        }

        private static CharModelDataManager m_Instance = new CharModelDataManager();

        public static CharModelDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

namespace Garvibex
{
    /// <summary>
    /// Singleton table of world tree fruits.
    /// </summary>
    public class MingFruitDataManager : GameDataBase<MingFruitData>
    {
        private MingFruitDataManager()
        {
        }

        private static MingFruitDataManager m_Instance = new MingFruitDataManager();

        public static MingFruitDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

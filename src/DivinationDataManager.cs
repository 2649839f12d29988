/*
 * A private constructor and a static initializer make m_Instance the only DivinationDataManager,
 * and Instance returns it to every caller.
 */
namespace Garvibex
{
    /// <summary>
    /// Singleton table of divination cards.
    /// </summary>
    public class DivinationDataManager : GameDataBase<DivinationData>
    {
        private DivinationDataManager()
        {
        }

        private static DivinationDataManager m_Instance = new DivinationDataManager();

        public static DivinationDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

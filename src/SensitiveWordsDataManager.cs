/*
 * Gives the sensitive-word rows a single instance, built by a static field initializer.
 */
namespace Garvibex
{
    /// <summary>
    /// Singleton table of sensitive words.
    /// </summary>
    public class SensitiveWordsDataManager : GameDataBase<SensitiveWordsData>
    {
        /// <summary>
        /// Private, so Instance is the only way in.
        /// </summary>
        private SensitiveWordsDataManager()
        {
        }

        private static SensitiveWordsDataManager m_Instance = new SensitiveWordsDataManager();

        public static SensitiveWordsDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

/*
 * Exposes one shared instance, built by a static field initializer; the private constructor stops
 * code elsewhere from making another.
 */
namespace Garvibex
{
    /// <summary>
    /// Singleton table of skill target ranges.
    /// </summary>
    public class SkillRangeDataManager : GameDataBase<SkillRangeData>
    {
        private SkillRangeDataManager()
        {
        }

        private static SkillRangeDataManager m_Instance = new SkillRangeDataManager();

        public static SkillRangeDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

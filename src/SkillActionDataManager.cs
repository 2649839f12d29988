namespace Garvibex
{
    /// <summary>
    /// Singleton table of skill visuals (particles and bullet), keyed by action id.
    /// </summary>
    public class SkillActionDataManager : GameDataBase<SkillActionData>
    {
        private SkillActionDataManager()
        {
        }

        private static SkillActionDataManager m_Instance = new SkillActionDataManager();

        public static SkillActionDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

namespace Garvibex
{
    /// <summary>
    /// Singleton table of character skills. SkillActionData must be loaded first.
    /// </summary>
    public class SkillDataManager : GameDataBase<SkillData>
    {
        private SkillDataManager()
        {
        }

        private static SkillDataManager m_Instance = new SkillDataManager();

        public static SkillDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

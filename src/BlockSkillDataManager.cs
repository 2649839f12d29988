namespace Garvibex
{
    /// <summary>
    /// Singleton table of the board side of block skills.
    /// </summary>
    public class BlockSkillDataManager : GameDataBase<BlockSkillData>
    {
        private BlockSkillDataManager()
        {
        }

        private static BlockSkillDataManager m_Instance = new BlockSkillDataManager();

        public static BlockSkillDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

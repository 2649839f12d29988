/*
 * Holds a single LvUpRewardDataManager, created when the class initializes; the private
 * constructor prevents any other instance.
 */
namespace Garvibex
{
    /// <summary>
    /// Singleton table of level-up rewards.
    /// </summary>
    public class LvUpRewardDataManager : GameDataBase<LvUpRewardData>
    {
        private LvUpRewardDataManager()
        {
        }

        private static LvUpRewardDataManager m_Instance = new LvUpRewardDataManager();

        public static LvUpRewardDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

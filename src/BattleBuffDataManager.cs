/*
 * Holds the singleton table of battle buff rows, reached only through the static Instance
 * property.
 */
namespace Garvibex
{
    public class BattleBuffDataManager : GameDataBase<BattleBuffData>
    {
        private BattleBuffDataManager()
        {
        }

        private static BattleBuffDataManager m_Instance = new BattleBuffDataManager();

        public static BattleBuffDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

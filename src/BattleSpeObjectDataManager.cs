/*
 * Holds the singleton table of BattleSpeObjectData rows, reached only through the static Instance
 * property.
 */
namespace Garvibex
{
    public class BattleSpeObjectDataManager: GameDataBase<BattleSpeObjectData>
    {
        private BattleSpeObjectDataManager()
        {
        }

        private static BattleSpeObjectDataManager m_Instance = new  BattleSpeObjectDataManager();

        public static BattleSpeObjectDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

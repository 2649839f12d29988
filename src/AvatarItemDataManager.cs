/*
 * Holds the singleton table of avatar item rows; the private constructor keeps one shared
 * instance.
 */
namespace Garvibex
{
    public class AvatarItemDataManager: GameDataBase<AvatarItemData>
    {
        private AvatarItemDataManager()
        {
        }

        private static AvatarItemDataManager m_Instance = new AvatarItemDataManager();

        public static AvatarItemDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

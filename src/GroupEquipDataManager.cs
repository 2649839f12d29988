/*
 * Eagerly created single holder for GroupEquipData rows; ItemData parsing looks rows up through
 * its Instance.
 */
namespace Garvibex
{
    public class GroupEquipDataManager : GameDataBase<GroupEquipData>
    {
        private GroupEquipDataManager() { }
        private static GroupEquipDataManager m_Instance = new GroupEquipDataManager();
        public static GroupEquipDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }
}

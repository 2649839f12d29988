/*
 * Eagerly created single holder for HeroLvUpData rows, with a lookup by learned block type.
 */
namespace Garvibex
{
    public class HeroLvUpDataManager : GameDataBase<HeroLvUpData>
    {
        private HeroLvUpDataManager() { }
        private static HeroLvUpDataManager m_Instance = new HeroLvUpDataManager();

        /// <summary>
        /// Scans every row and returns the first one whose LearnBlockType equals type, or null when
        /// none does. If several rows share a type, the one returned depends on the order of
        /// m_DataList.
        /// </summary>
        public HeroLvUpData GetDataByBlockType(BlockType type)
        {
            HeroLvUpData data = null;
            foreach (var item in m_DataList)
            {
                HeroLvUpData temp = (HeroLvUpData)item.Value;
                if (temp.LearnBlockType == type)
                {
                    data = temp;
                    break;
                }
            }
            return data;
        }

        public static HeroLvUpDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }
}

namespace Garvibex
{
    /// <summary>
    /// Singleton table of mates equipment rows; ItemData resolves its mates column here.
    /// </summary>
    public class MatesEquipDataManager : GameDataBase<MatesEquipData>
    {
        private MatesEquipDataManager()
        {
        }

        private static MatesEquipDataManager m_Instance = new MatesEquipDataManager();

        public static MatesEquipDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

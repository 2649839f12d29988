namespace Garvibex
{
    /// <summary>
    /// Singleton table of the seven-day login rewards, keyed by day (1 to 7).
    /// </summary>
    public class SevenDayRewardDataManager : GameDataBase<SevenDayRewardData>
    {
        private SevenDayRewardDataManager()
        {
        }

        private static SevenDayRewardDataManager m_Instance = new SevenDayRewardDataManager();

        public static SevenDayRewardDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

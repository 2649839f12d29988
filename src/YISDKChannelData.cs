namespace Garvibex
{
    /// <summary>
    /// One channel row: the channel id string the SDK reports and the SocialType it stands for.
    /// </summary>
    public class YISDKChannelData : CSVData
    {
        private string m_ChannelId = string.Empty;
        private int m_SocialType;

        public string ChannelId { get { return m_ChannelId; } }
        public int SocialType { get { return m_SocialType; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_ChannelId = csv.GetString;
            m_SocialType = csv.GetInt;
            return ret;
        }
    }
}

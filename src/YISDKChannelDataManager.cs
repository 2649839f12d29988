using System.Collections.Generic;

namespace Garvibex
{
    /// <summary>
    /// Singleton over the channel rows.
    /// </summary>
    public class YISDKChannelDataManager : GameDataBase<YISDKChannelData>
    {
        private YISDKChannelDataManager()
        {
        }

        private static YISDKChannelDataManager m_Instance = new YISDKChannelDataManager();

        public static YISDKChannelDataManager Instance
        {
            get { return m_Instance; }
        }

        /// <summary>
        /// The SocialType of the channel id; SocialType.None when no row names it.
        /// </summary>
        public int GetChannelName(string channelId)
        {
            int ret = (int)SocialType.None;
            foreach (KeyValuePair<int, CSVData> kvp in m_DataList)
            {
                YISDKChannelData data = (YISDKChannelData)kvp.Value;
                if (data.ChannelId == channelId)
                {
                    ret = data.SocialType;
                    break;
                }
            }
            return ret;
        }
    }
}

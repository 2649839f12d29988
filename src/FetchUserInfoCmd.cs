/*
 * A request and reply message that sends device and channel details and gets back the server time
 * and a UDID. FetchUserInfoHandler applies the time only when it is positive. It keeps the UDID
 * only when the device has none and the reply's is non-empty.
 */
using PelviRio;

namespace Garvibex
{
    //获取玩家信息与服务器时间
    public class FetchUserInfoCmd : ProtocolMessage
    {
        public string UDID = string.Empty;
        public string ChannelId = string.Empty;
        public string ExtraStr = string.Empty;
        public int ChannelInt;
        /// <summary>
        /// Server time, Unix seconds.
        /// </summary>
        public long ServerTime;

        //构造函数
        public FetchUserInfoCmd()
        {
            Id = "fetchuserinfo";
            JSONKEY_REQUEST = "fetchuserinfo_request";
            JSONKEY_RESPOND = "fetchuserinfo_respond";
        }

        //序列化函数
        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("UDID", ref UDID);
                ar.DoSomething("ChannelId", ref ChannelId);
                ar.DoSomething("ExtraStr", ref ExtraStr);
                ar.DoSomething("ChannelInt", ref ChannelInt);
            }
            else if (ar.IsReceiving())
            {
                // The received UDID overwrites the one that was sent, so after a reply the field
                // holds the server's value.
                ar.DoSomething("ServerTime", ref ServerTime);
                ar.DoSomething("UDID", ref UDID);
            }
        }
    }
}

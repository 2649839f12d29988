/*
 * A network message that sends the player's social id, device id and progress, and receives the
 * server's answer code with the server save's progress, coin and cash, so the local and server
 * saves can be weighed against each other.
 */
using PelviRio;

namespace Garvibex
{
    //尝试同步存档
    public class TrySyncUserDataCmd : ProtocolMessage
    {
        public string SocialUserID = string.Empty;
        public string DeviceID = string.Empty;
        public int Progress;
        /// <summary>
        /// 0 compare panel, 1 finish login, 2 upload local data, 3 download server data.
        /// </summary>
        public int RespondCode;
        public int ServerProgress;
        public int ServerCoin;
        public int ServerCash;

        //构造函数
        public TrySyncUserDataCmd()
        {
            // The message id and the two JSON keys that wrap its request and its response are set
            // here, so every instance carries them.
            Id = "trysyncuserdata";
            JSONKEY_REQUEST = "trysyncuserdata_request";
            JSONKEY_RESPOND = "trysyncuserdata_respond";
        }

        //序列化函数
        public override void Serialize(IArchive ar)
        {
            // The base fields are handled first. After them come only the fields of the current
            // direction: the request fields when sending, the answer fields when receiving.
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("SocialUserID", ref SocialUserID);
                ar.DoSomething("DeviceID", ref DeviceID);
                ar.DoSomething("Progress", ref Progress);
            }
            else if (ar.IsReceiving())
            {
                ar.DoSomething("RespondCode", ref RespondCode);
                ar.DoSomething("ServerProgress", ref ServerProgress);
                ar.DoSomething("ServerCoin", ref ServerCoin);
                ar.DoSomething("ServerCash", ref ServerCash);
            }
        }
    }
}

/*
 * A request and reply message for a social account's progress. Sending writes only the social user
 * id. Receiving reads a respond code and the server's progress, coin and cash counts.
 */
using PelviRio;

namespace Garvibex
{
    //获取社区账号进度
    public class FetchSocialProgressCmd : ProtocolMessage
    {
        public string SocialUserID = string.Empty;
        public int RespondCode;
        public int ServerProgress;
        public int ServerCoin;
        public int ServerCash;

        //构造函数
        public FetchSocialProgressCmd()
        {
            Id = "fetchsocialprogress";
            JSONKEY_REQUEST = "fetchsocialprogress_request";
            JSONKEY_RESPOND = "fetchsocialprogress_respond";
        }

        //序列化函数
        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            // Only SocialUserID leaves the client; the four ints stay at their defaults until a
            // reply is read.
            if (ar.IsSending())
            {
                ar.DoSomething("SocialUserID", ref SocialUserID);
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

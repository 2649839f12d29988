/*
 * A request that sends the social account id together with the device UDID to bind them.
 */
using PelviRio;

namespace Garvibex
{
    //绑定社区账号
    public class UpdateSocialDataCmd : ProtocolMessage
    {
        public string SocialUserID = string.Empty;
        public string UDID = string.Empty;

        //构造函数
        public UpdateSocialDataCmd()
        {
            Id = "updatesocialdata";
            JSONKEY_REQUEST = "updatesocialdata_request";
            JSONKEY_RESPOND = "normalcmd_respond";
        }

        //序列化函数
        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            // Only the outgoing direction writes fields; no reply field is read.
            if (ar.IsSending())
            {
                ar.DoSomething("SocialUserID", ref SocialUserID);
                ar.DoSomething("UDID", ref UDID);
            }
        }
    }
}

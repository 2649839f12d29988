/*
 * Protocol message that sends a code string under the checkcdkey id and reads back that code and a
 * response code.
 */
using PelviRio;

namespace Garvibex
{
    //验证激活码
    public class CheckCDKEYCmd : ProtocolMessage
    {
        public string CDKEY = string.Empty;
        /// <summary>
        /// A CheckCDKEYCode value.
        /// </summary>
        public int RespondCode;

        //构造函数
        public CheckCDKEYCmd()
        {
            Id = "checkcdkey";
            JSONKEY_REQUEST = "checkcdkey_request";
            JSONKEY_RESPOND = "checkcdkey_respond";
        }

        //序列化函数
        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            // Sending writes only CDKEY; receiving reads CDKEY back plus RespondCode, so these
            // field names must match the keys of the exchanged JSON.
            if (ar.IsSending())
            {
                ar.DoSomething("CDKEY", ref CDKEY);
            }
            else if (ar.IsReceiving())
            {
                ar.DoSomething("CDKEY", ref CDKEY);
                ar.DoSomething("RespondCode", ref RespondCode);
            }
        }
    }
}

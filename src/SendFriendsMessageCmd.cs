/*
 * A request to the server naming the sender (UDID, Name, IconIndex), a notice with its argument,
 * and the friends it goes to; its answer is read under the shared normalcmd_respond key.
 */
using System.Collections.Generic;
using PelviRio;

namespace Garvibex
{
    //给好友发消息
    public class SendFriendsMessageCmd : ProtocolMessage
    {
        public string UDID = string.Empty;
        public string Name = string.Empty;
        public int IconIndex;
        public int NoticeArg;
        /// <summary>
        /// A NoticeType name.
        /// </summary>
        public string NoticeType = string.Empty;
        public List<string> SendFriends = new List<string>();

        //构造函数
        public SendFriendsMessageCmd()
        {
            Id = "sendfriendsmessage";
            JSONKEY_REQUEST = "sendfriendsmessage_request";
            JSONKEY_RESPOND = "normalcmd_respond";
            CanSendMulti = true;
        }

        //序列化函数
        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            // These fields are written only when sending; a received answer fills none of them.
            if (ar.IsSending())
            {
                ar.DoSomething("UDID", ref UDID);
                ar.DoSomething("Name", ref Name);
                ar.DoSomething("IconIndex", ref IconIndex);
                ar.DoSomething("NoticeArg", ref NoticeArg);
                ar.DoSomething("NoticeType", ref NoticeType);
                // The list goes without ref, so the archive works on this same list instance.
                ar.DoSomething("SendFriends", SendFriends);
            }
        }
    }
}

/*
 * Builds the add-friend request: the constructor sets its id, request and reply keys and
 * CanSendMulti, and Serialize hands UDID and FriendUDID to the archive after the base fields, only
 * while it is sending.
 */
using PelviRio;

namespace Garvibex
{
    //添加好友
    public class AddFriendCmd : ProtocolMessage
    {
        public string UDID = string.Empty;
        public string FriendUDID = string.Empty;

        //构造函数
        public AddFriendCmd()
        {
            Id = "addfriend";
            JSONKEY_REQUEST = "addfriend_request";
            JSONKEY_RESPOND = "normalcmd_respond";
            CanSendMulti = true;
        }

        //序列化函数
        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("UDID", ref UDID);
                ar.DoSomething("FriendUDID", ref FriendUDID);
            }
        }
    }
}

/*
 * A request and reply message for notices and mail. Sending writes the device id, version,
 * progress, debug flag, language and last seen notice id. Receiving reads back only LastNoticeID
 * and the Notices list, which FetchNoticeHandler turns into mailbox entries.
 */
using System.Collections.Generic;
using PelviRio;

namespace Garvibex
{
    //获取公告与邮件
    public class FetchNoticeCmd : ProtocolMessage
    {
        public string UDID = string.Empty;
        public string Version = string.Empty;
        public int progress;
        public string Debug = string.Empty;
        public string Lang = string.Empty;
        /// <summary>
        /// Sent as the last notice seen; the reply gives the newest one it carries.
        /// </summary>
        public string LastNoticeID = string.Empty;
        /// <summary>
        /// Only filled on receive.
        /// </summary>
        public List<NoticeMessage> Notices = new List<NoticeMessage>();

        //构造函数
        public FetchNoticeCmd()
        {
            Id = "fetchnotice";
            JSONKEY_REQUEST = "fetchnotice_request";
            JSONKEY_RESPOND = "fetchnotice_respond";
        }

        //序列化函数
        public override void Serialize(IArchive ar)
        {
            // The base fields go through the archive before this command's own fields, on both
            // send and receive.
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("UDID", ref UDID);
                ar.DoSomething("Version", ref Version);
                ar.DoSomething("progress", ref progress);
                ar.DoSomething("Debug", ref Debug);
                ar.DoSomething("Lang", ref Lang);
                ar.DoSomething("LastNoticeID", ref LastNoticeID);
            }
            else if (ar.IsReceiving())
            {
                // The reply overwrites the LastNoticeID that was sent; the handler stores it only
                // when it is non-empty.
                ar.DoSomething("LastNoticeID", ref LastNoticeID);
                // Notices is passed without ref, so the archive works on the existing list
                // instance rather than replacing the field.
                ar.DoSomething("Notices", Notices);
            }
        }
    }
}

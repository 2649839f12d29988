/*
 * Holds one notice's strings, ints and two parallel lists of attached item ids and counts, and
 * hands each of them to an IArchive under its own name through Serialize. Every string starts
 * empty and both lists start allocated.
 */
using System.Collections.Generic;
using PelviRio;

namespace Garvibex
{
    //服务器下发的单条公告或邮件
    public class NoticeMessage : ISerializable
    {
        public string NoticeId = string.Empty;
        /// <summary>
        /// A NoticeType name.
        /// </summary>
        public string NoticeType = string.Empty;
        public string NoticeName = string.Empty;
        public string NoticeInfo = string.Empty;
        /// <summary>
        /// Time stamp (Unix seconds) after which the message is dropped.
        /// </summary>
        public string NoticeInvalidTimeStamp = string.Empty;
        public string FromUDID = string.Empty;
        public int FromIconIndex;
        public int FromProgress;
        public int NoticeArg;
        /// <summary>
        /// Attached items: ids and counts, one to one.
        /// </summary>
        public List<int> AttachItemIds = new List<int>();
        public List<int> AttachCounts = new List<int>();

        //构造函数
        public NoticeMessage()
        {
        }

        /// <summary>
        /// Passes each field to the archive under its own name, in a fixed order. Strings and ints
        /// go by ref, so the archive can assign them.
        /// </summary>
        public void Serialize(IArchive ar)
        {
            ar.DoSomething("NoticeId", ref NoticeId);
            ar.DoSomething("NoticeType", ref NoticeType);
            ar.DoSomething("NoticeName", ref NoticeName);
            ar.DoSomething("NoticeInfo", ref NoticeInfo);
            ar.DoSomething("NoticeInvalidTimeStamp", ref NoticeInvalidTimeStamp);
            ar.DoSomething("FromUDID", ref FromUDID);
            ar.DoSomething("FromIconIndex", ref FromIconIndex);
            ar.DoSomething("FromProgress", ref FromProgress);
            ar.DoSomething("NoticeArg", ref NoticeArg);
            // The lists are passed without ref, so the archive works on the existing list
            // instances that the field initializers create.
            ar.DoSomething("AttachItemIds", AttachItemIds);
            ar.DoSomething("AttachCounts", AttachCounts);
        }
    }
}

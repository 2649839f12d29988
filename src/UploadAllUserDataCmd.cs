/*
 * A request carrying a full save upload: every user data section as its own string, plus the
 * social id, device id and progress. Unlike the other score commands, it has its own response key,
 * and ShowResult is the one field read back from the reply, so the receiver can tell a silent
 * upload from one whose result should be shown.
 */
using PelviRio;

namespace Garvibex
{
    //上传存档
    public class UploadAllUserDataCmd : ProtocolMessage
    {
        public string SocialUserID = string.Empty;
        public string DeviceID = string.Empty;
        public string CharacterContent = string.Empty;
        public string CurrencyContent = string.Empty;
        public string InfoContent = string.Empty;
        public string LevelContent = string.Empty;
        public string NoticeContent = string.Empty;
        public string PackageContent = string.Empty;
        /// <summary>
        /// Progress is sent as a number alongside the content strings.
        /// </summary>
        public int Progress;
        /// <summary>
        /// Echoed by the server: 1 when the upload was not silent.
        /// </summary>
        public int ShowResult;

        //构造函数
        public UploadAllUserDataCmd()
        {
            Id = "uploadalluserdata";
            JSONKEY_REQUEST = "uploadalluserdata_request";
            JSONKEY_RESPOND = "uploadalluserdata_respond";
        }

        //序列化函数
        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            // When sending, ShowResult goes out with the save so the server can echo it back.
            if (ar.IsSending())
            {
                ar.DoSomething("SocialUserID", ref SocialUserID);
                ar.DoSomething("DeviceID", ref DeviceID);
                ar.DoSomething("CharacterContent", ref CharacterContent);
                ar.DoSomething("CurrencyContent", ref CurrencyContent);
                ar.DoSomething("InfoContent", ref InfoContent);
                ar.DoSomething("LevelContent", ref LevelContent);
                ar.DoSomething("NoticeContent", ref NoticeContent);
                ar.DoSomething("PackageContent", ref PackageContent);
                ar.DoSomething("Progress", ref Progress);
                ar.DoSomething("ShowResult", ref ShowResult);
            }
            else if (ar.IsReceiving())
            {
                // Only ShowResult is read from the reply; the content fields keep the values that
                // were sent.
                ar.DoSomething("ShowResult", ref ShowResult);
            }
        }
    }
}

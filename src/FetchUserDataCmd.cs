/*
 * A request and reply message that downloads a saved game. The request names the social user, the
 * device and a Force flag. The reply carries a respond code, the server's progress, coin and cash,
 * and six content strings, one per saved data part.
 */
using PelviRio;

namespace Garvibex
{
    //下载存档
    public class FetchUserDataCmd : ProtocolMessage
    {
        public string SocialUserID = string.Empty;
        public string DeviceID = string.Empty;
        /// <summary>
        /// Sent as an int.
        /// </summary>
        public int Force;
        /// <summary>
        /// 0 compare panel, 1 replace local data with the contents, 2 wipe local data.
        /// </summary>
        public int RespondCode;
        public int ServerProgress;
        public int ServerCoin;
        public int ServerCash;
        /// <summary>
        /// These six strings default to empty and are filled only from a reply, each under its own
        /// key.
        /// </summary>
        public string CharacterContent = string.Empty;
        public string CurrencyContent = string.Empty;
        public string InfoContent = string.Empty;
        public string LevelContent = string.Empty;
        public string NoticeContent = string.Empty;
        public string PackageContent = string.Empty;

        //构造函数
        public FetchUserDataCmd()
        {
            Id = "fetchuserdata";
            JSONKEY_REQUEST = "fetchuserdata_request";
            JSONKEY_RESPOND = "fetchuserdata_respond";
        }

        //序列化函数
        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("SocialUserID", ref SocialUserID);
                ar.DoSomething("DeviceID", ref DeviceID);
                ar.DoSomething("Force", ref Force);
            }
            else if (ar.IsReceiving())
            {
                // The reply fields are read in a fixed order: code, then the three counts, then
                // the six contents.
                ar.DoSomething("RespondCode", ref RespondCode);
                ar.DoSomething("ServerProgress", ref ServerProgress);
                ar.DoSomething("ServerCoin", ref ServerCoin);
                ar.DoSomething("ServerCash", ref ServerCash);
                ar.DoSomething("CharacterContent", ref CharacterContent);
                ar.DoSomething("CurrencyContent", ref CurrencyContent);
                ar.DoSomething("InfoContent", ref InfoContent);
                ar.DoSomething("LevelContent", ref LevelContent);
                ar.DoSomething("NoticeContent", ref NoticeContent);
                ar.DoSomething("PackageContent", ref PackageContent);
            }
        }
    }
}

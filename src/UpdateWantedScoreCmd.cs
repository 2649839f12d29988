/*
 * A request carrying the player's wanted-mode score, sent as a string, together with the UDID.
 */
using PelviRio;

namespace Garvibex
{
    //上传通缉成绩
    public class UpdateWantedScoreCmd : ProtocolMessage
    {
        public string UDID = string.Empty;
        public string Score = string.Empty;

        //构造函数
        public UpdateWantedScoreCmd()
        {
            Id = "updatewantedscore";
            JSONKEY_REQUEST = "updatewantedscore_request";
            JSONKEY_RESPOND = "normalcmd_respond";
        }

        //序列化函数
        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            // No reply field is read back into this message.
            if (ar.IsSending())
            {
                ar.DoSomething("UDID", ref UDID);
                ar.DoSomething("Score", ref Score);
            }
        }
    }
}

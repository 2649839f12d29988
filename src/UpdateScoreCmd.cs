/*
 * A request carrying the player's level result: score, level id, progress and total stars, keyed
 * by UDID.
 */
using PelviRio;

namespace Garvibex
{
    //上传关卡成绩
    public class UpdateScoreCmd : ProtocolMessage
    {
        public string UDID = string.Empty;
        public string Score = string.Empty;
        public string LevelId = string.Empty;
        public int Progress;
        public int TotalStar;

        //构造函数
        public UpdateScoreCmd()
        {
            Id = "updatescore";
            JSONKEY_REQUEST = "updatescore_request";
            JSONKEY_RESPOND = "normalcmd_respond";
        }

        //序列化函数
        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            // Fields are written only when sending; the shared normalcmd_respond reply is read
            // into nothing here.
            if (ar.IsSending())
            {
                ar.DoSomething("UDID", ref UDID);
                ar.DoSomething("Score", ref Score);
                ar.DoSomething("LevelId", ref LevelId);
                ar.DoSomething("Progress", ref Progress);
                ar.DoSomething("TotalStar", ref TotalStar);
            }
        }
    }
}

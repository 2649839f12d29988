using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// Sets the game clock from the server's time, keeps the UDID the server gives a device that
    /// has none, then fetches the mail.
    /// </summary>
    public class FetchUserInfoHandler : CmdHandler
    {
        public FetchUserInfoHandler(ProtocolMessage cmd) : base(cmd)
        {
        }

        protected override void OnReceive(ProtocolMessage msg)
        {
            FetchUserInfoCmd cmd = (FetchUserInfoCmd)msg;
            if (cmd.code != CmdCode.RespondSuccess)
            {
                return;
            }
            if (cmd.ServerTime > 0)
            {
                Singleton<TimeManager>.Instance.SetServerTime(cmd.ServerTime);
            }
            UserDataManager userData = Singleton<UserDataManager>.Instance;
            if (!userData.UserInfoData.HadUDID() && !string.IsNullOrEmpty(cmd.UDID))
            {
                userData.UserInfoData.UDID = cmd.UDID;
                userData.WriterToFile(UserDataType.InfoData);
            }
            userData.UserNoticeBoxData.FetSystemNotice();
        }
    }
}

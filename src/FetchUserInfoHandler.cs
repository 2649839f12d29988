using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// Sets the game clock from the server's time.
    /// </summary>
    public class FetchUserInfoHandler : CmdHandler
    {
        public FetchUserInfoHandler(ProtocolMessage cmd) : base(cmd)
        {
        }

        protected override void OnReceive(ProtocolMessage msg)
        {
            FetchUserInfoCmd cmd = (FetchUserInfoCmd)msg;
            if (cmd.code == CmdCode.RespondSuccess && cmd.ServerTime > 0)
            {
                Singleton<TimeManager>.Instance.SetServerTime(cmd.ServerTime);
            }
        }
    }
}

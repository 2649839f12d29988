using PelviRio;
using Garvibex.UI;

namespace Garvibex
{
    /// <summary>
    /// Passes the server's verdict on an activation code to the CheckCDKEY listeners; no answer is
    /// a failed link.
    /// </summary>
    public class CheckCDKEYHandler : CmdHandler
    {
        public CheckCDKEYHandler(ProtocolMessage cmd) : base(cmd)
        {
        }

        protected override void OnReceive(ProtocolMessage msg)
        {
            CheckCDKEYCmd cmd = (CheckCDKEYCmd)msg;
            CheckCDKEYArg arg = new CheckCDKEYArg();
            if (cmd.code == CmdCode.RespondSuccess)
            {
                arg.code = cmd.RespondCode;
            }
            else if (cmd.code == CmdCode.TimeOut || cmd.code == CmdCode.ResolveFailed)
            {
                arg.code = (int)CheckCDKEYCode.LinkServerError;
            }
            else
            {
                arg.code = (int)CheckCDKEYCode.ServerError;
            }
            Singleton<EventSystem>.Instance.FireCheckCDKEYEvent(this, arg);
        }
    }
}

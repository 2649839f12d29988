using PelviRio;
using SimpleJson;

namespace Garvibex
{
    /// <summary>
    /// Handles one reply on the main thread: fills the command from the decoded reply (a time-out
    /// arrives as the command itself, code TimeOut), runs the command's own work, then tells the
    /// listeners of HttpCBHandler.
    /// </summary>
    public class CmdHandler : INetworkHandlerBase
    {
        protected ProtocolMessage m_Cmd;

        public CmdHandler(ProtocolMessage cmd)
        {
            m_Cmd = cmd;
        }

        public void Execute(object obj)
        {
            ProtocolMessage cmd = obj as ProtocolMessage;
            if (cmd == null)
            {
                cmd = m_Cmd;
                JsonObject json = obj as JsonObject;
                if (json != null)
                {
                    new ArchiveI(json).DoSomething(cmd);
                }
            }
            OnReceive(cmd);
            if (Singleton<EventSystem>.Instance != null)
            {
                HttpCallBackArg arg = new HttpCallBackArg();
                arg.message = cmd;
                Singleton<EventSystem>.Instance.FireHttpCBEvent(this, arg);
            }
        }

        /// <summary>
        /// The command's own work; cmd.code tells whether the server answered.
        /// </summary>
        protected virtual void OnReceive(ProtocolMessage cmd)
        {
        }
    }
}

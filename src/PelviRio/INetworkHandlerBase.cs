namespace PelviRio
{
    /// <summary>
    /// Runs a command's reply on the main thread: obj is the decoded reply (a JsonObject) or, on a
    /// time-out, a fresh ProtocolMessage whose code is CmdCode.TimeOut.
    /// </summary>
    public interface INetworkHandlerBase
    {
        void Execute(object obj);
    }
}

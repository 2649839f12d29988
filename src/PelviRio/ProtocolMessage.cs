using SimpleJson;

namespace PelviRio
{
    /// <summary>
    /// A command sent to the server and the reply it gets. It is its own JsonObject: ArchiveO writes
    /// the fields into it before it is encoded with the JSONKEY_REQUEST proto; the reply is decoded
    /// with JSONKEY_RESPOND and read back into a fresh command by its handler.
    /// </summary>
    public abstract class ProtocolMessage : JsonObject, ISerializable
    {
        public string Id = string.Empty;
        public string JSONKEY_REQUEST = string.Empty;
        public string JSONKEY_RESPOND = string.Empty;
        /// <summary>
        /// Whether a second request of this id may be sent while one is in flight.
        /// </summary>
        public bool CanSendMulti = false;
        /// <summary>
        /// The server's answer code; only read from replies (TimeOut and ResolveFailed are set here).
        /// </summary>
        public CmdCode code = CmdCode.RespondSuccess;
        /// <summary>
        /// Matches a reply to its request (echoed by the server as HTTPUUID).
        /// </summary>
        public string uuid = string.Empty;

        public string GetId()
        {
            return Id;
        }

        public virtual void Serialize(IArchive ar)
        {
            ar.DoSomething("CmdId", ref Id);
            ar.DoSomething("HTTPUUID", ref uuid);
            if (ar.IsReceiving())
            {
                int value = (int)code;
                ar.DoSomething("Code", ref value);
                code = (CmdCode)value;
            }
        }
    }
}

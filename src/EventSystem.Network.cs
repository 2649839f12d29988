using System;

namespace Garvibex
{
    /// <summary>
    /// The hub's part for the server replies, whose argument carries the ProtocolMessage.
    /// </summary>
    public partial class EventSystem
    {
        public event EventHandler<HttpCallBackArg> HttpCBHandler;
    }
}

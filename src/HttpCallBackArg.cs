/*
 * Event arguments that carry one ProtocolMessage, in message, to handlers.
 */
using System;
using PelviRio;

namespace Garvibex
{
    public class HttpCallBackArg : EventArgs
    {
        public ProtocolMessage message;
    }
}

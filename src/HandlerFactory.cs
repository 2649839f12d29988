/*
 * Matches each reply command to a handler class by naming convention. The constructor scans this
 * assembly once into m_HandlerTypes, and GetHandler then builds a handler for each command from
 * that fixed table.
 */
using System;
using System.Collections.Generic;
using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// Gives each reply a handler bound to a fresh command: the class named after the command
    /// (FetchRankCmd → FetchRankHandler) when the game has one, else the plain CmdHandler.
    /// </summary>
    public class HandlerFactory : HandlerFactoryBase
    {
        /// <summary>
        /// Keyed by the exact command type. A pair is kept only when its handler derives from
        /// CmdHandler.
        /// </summary>
        private Dictionary<Type, Type> m_HandlerTypes = new Dictionary<Type, Type>();

        public HandlerFactory(ProtocolFactoryBase pf) : base(pf)
        {
            foreach (Type type in typeof(HandlerFactory).Assembly.GetTypes())
            {
                if (!type.IsAbstract && typeof(ProtocolMessage).IsAssignableFrom(type) && type.Name.EndsWith("Cmd", StringComparison.Ordinal))
                {
                    // Strips the three letters of "Cmd" and looks for the handler in the same
                    // namespace, so Garvibex.FetchRankCmd gives Garvibex.FetchRankHandler.
                    string name = type.Namespace + "." + type.Name.Substring(0, type.Name.Length - 3) + "Handler";
                    Type handler = typeof(HandlerFactory).Assembly.GetType(name);
                    if (handler != null && typeof(CmdHandler).IsAssignableFrom(handler))
                    {
                        m_HandlerTypes[type] = handler;
                    }
                }
            }
        }

        public override INetworkHandlerBase GetHandler(ProtocolMessage cmd)
        {
            if (cmd == null)
            {
                return null;
            }
            Type handler;
            // Looks up the exact runtime type, so a subclass of a mapped command gets the plain
            // CmdHandler unless it has its own match.
            if (m_HandlerTypes.TryGetValue(cmd.GetType(), out handler))
            {
                // The handler class needs a public constructor that takes the command, or
                // CreateInstance throws.
                return (INetworkHandlerBase)Activator.CreateInstance(handler, cmd);
            }
            return new CmdHandler(cmd);
        }
    }
}

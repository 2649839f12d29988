/*
 * Maps command ids to ProtocolMessage types and creates a fresh instance for an id on demand. The
 * first lookup builds the table by scanning this assembly and instantiating each candidate type
 * once to read its id. Later calls reuse that table.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace PelviRio
{
    /// <summary>
    /// Makes a fresh command from its id: every ProtocolMessage class of the game with a public
    /// parameterless constructor, found once by reflection. Safe to call off the main thread.
    /// </summary>
    public class ProtocolFactoryBase
    {
        private static readonly object m_lock = new object();
        private Dictionary<string, Type> m_Types;

        public object CreateProtocolMessage(string id)
        {
            // A null or empty id returns null without building the table; an unknown id also
            // returns null.
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            Type type;
            if (GetTypes().TryGetValue(id, out type))
            {
                return Activator.CreateInstance(type);
            }
            return null;
        }

        private Dictionary<string, Type> GetTypes()
        {
            // The null check and the build happen inside the lock, so overlapping first calls
            // build the table only once.
            lock (m_lock)
            {
                if (m_Types == null)
                {
                    m_Types = new Dictionary<string, Type>();
                    foreach (Type type in typeof(ProtocolFactoryBase).Assembly.GetTypes())
                    {
                        if (type.IsAbstract || !typeof(ProtocolMessage).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                        {
                            continue;
                        }
                        // A type is registered only if its constructor sets Id. When two types
                        // share an id, the one found later replaces the earlier one.
                        ProtocolMessage cmd = (ProtocolMessage)Activator.CreateInstance(type);
                        if (!string.IsNullOrEmpty(cmd.GetId()))
                        {
                            m_Types[cmd.GetId()] = type;
                        }
                    }
                }
                return m_Types;
            }
        }
    }
}

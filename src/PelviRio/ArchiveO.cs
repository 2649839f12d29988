/*
 * Writes a message's fields into a target JsonObject. Scalar overloads assign by key, replacing
 * any earlier value; the ref parameters are only read. List overloads build a new JsonArray. Each
 * nested ISerializable item is written into its own fresh JsonObject by a new ArchiveO. IsSending
 * returns true, so a shared Serialize method skips reply-only fields.
 */
using System.Collections.Generic;
using SimpleJson;

namespace PelviRio
{
    /// <summary>
    /// Output archive: writes the fields into a JsonObject (for a command, the command itself).
    /// </summary>
    public class ArchiveO : IArchive
    {
        private JsonObject m_Target;

        public ArchiveO(JsonObject target)
        {
            m_Target = target;
        }

        public bool IsSending()
        {
            return true;
        }

        public bool IsReceiving()
        {
            return false;
        }

        public void DoSomething(string key, ref string v)
        {
            m_Target[key] = v;
        }

        public void DoSomething(string key, ref int v)
        {
            m_Target[key] = v;
        }

        public void DoSomething(string key, ref long v)
        {
            m_Target[key] = v;
        }

        public void DoSomething(string key, List<string> v)
        {
            JsonArray array = new JsonArray();
            // A null list is written as an empty array rather than left out, so the key is always
            // set.
            if (v != null)
            {
                for (int i = 0; i < v.Count; i++)
                {
                    array.Add(v[i]);
                }
            }
            m_Target[key] = array;
        }

        public void DoSomething(string key, List<int> v)
        {
            JsonArray array = new JsonArray();
            if (v != null)
            {
                for (int i = 0; i < v.Count; i++)
                {
                    array.Add(v[i]);
                }
            }
            m_Target[key] = array;
        }

        public void DoSomething<T>(string key, List<T> v) where T : ISerializable, new()
        {
            JsonArray array = new JsonArray();
            if (v != null)
            {
                for (int i = 0; i < v.Count; i++)
                {
                    JsonObject item = new JsonObject();
                    // The element's Serialize writes its fields into item, which then becomes one
                    // entry of the array.
                    new ArchiveO(item).DoSomething(v[i]);
                    array.Add(item);
                }
            }
            m_Target[key] = array;
        }

        public void DoSomething(ISerializable obj)
        {
            obj.Serialize(this);
        }
    }
}

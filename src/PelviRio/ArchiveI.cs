/*
 * Reads a message's fields out of a received JsonObject. Each scalar overload looks the key up
 * and, only when it holds a non-null value, converts it with the invariant culture and assigns it
 * through the ref parameter. Lists are filled element by element. Nested ISerializable items are
 * read through a fresh ArchiveI over each element's own object. IsReceiving returns true, so a
 * shared Serialize method reads reply-only fields such as Code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using SimpleJson;

namespace PelviRio
{
    /// <summary>
    /// Input archive: fills the fields from a received JsonObject. A missing key leaves the field as
    /// it is; lists are appended to.
    /// </summary>
    public class ArchiveI : IArchive
    {
        private JsonObject m_Source;

        public ArchiveI(JsonObject source)
        {
            m_Source = source;
        }

        public bool IsSending()
        {
            return false;
        }

        public bool IsReceiving()
        {
            return true;
        }

        public void DoSomething(string key, ref string v)
        {
            object obj;
            // A JSON null leaves v unchanged, just as a missing key does. Convert throws on a
            // value it cannot turn into the target type, for example "abc" for an int.
            if (m_Source.TryGetValue(key, out obj) && obj != null)
            {
                v = Convert.ToString(obj, CultureInfo.InvariantCulture);
            }
        }

        public void DoSomething(string key, ref int v)
        {
            object obj;
            if (m_Source.TryGetValue(key, out obj) && obj != null)
            {
                v = Convert.ToInt32(obj, CultureInfo.InvariantCulture);
            }
        }

        public void DoSomething(string key, ref long v)
        {
            object obj;
            if (m_Source.TryGetValue(key, out obj) && obj != null)
            {
                v = Convert.ToInt64(obj, CultureInfo.InvariantCulture);
            }
        }

        public void DoSomething(string key, List<string> v)
        {
            IList list = GetList(key);
            // A key that is absent or not an array adds nothing, and so does a null v. Entries are
            // appended without clearing, so reading twice into one list duplicates them.
            if (list != null && v != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    v.Add(Convert.ToString(list[i], CultureInfo.InvariantCulture));
                }
            }
        }

        public void DoSomething(string key, List<int> v)
        {
            IList list = GetList(key);
            if (list != null && v != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    v.Add(Convert.ToInt32(list[i], CultureInfo.InvariantCulture));
                }
            }
        }

        public void DoSomething<T>(string key, List<T> v) where T : ISerializable, new()
        {
            IList list = GetList(key);
            if (list != null && v != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    JsonObject json = list[i] as JsonObject;
                    // Elements that are not JSON objects are skipped without notice, so v can gain
                    // fewer items than the array holds.
                    if (json != null)
                    {
                        T item = new T();
                        // Each element gets its own archive, so the item's keys are looked up
                        // inside that element rather than in m_Source.
                        new ArchiveI(json).DoSomething(item);
                        v.Add(item);
                    }
                }
            }
        }

        public void DoSomething(ISerializable obj)
        {
            obj.Serialize(this);
        }

        private IList GetList(string key)
        {
            object obj;
            // The result of TryGetValue is ignored: on a miss obj stays null and the as-cast
            // returns null.
            m_Source.TryGetValue(key, out obj);
            return obj as IList;
        }
    }
}

// Stands in for pomelo's PomeloProtobuf codec: protobuf wire format driven by the JSON message descriptions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using SimpleJson;

namespace PomeloProtobuf
{
    // Descriptions may be written raw ("required string CmdId": 1, "message X": {...}) or parsed
    // ("CmdId": {"option": "required", "type": "string", "tag": 1}, with nested messages under
    // "message X" keys or a "__messages" object). Integer types decode to long, float/double to double.
    public class Protobuf
    {
        private readonly Dictionary<string, ProtoMessage> m_Encode;
        private readonly Dictionary<string, ProtoMessage> m_Decode;

        public Protobuf(JsonObject encodeProtos, JsonObject decodeProtos)
        {
            m_Encode = ProtoMessage.ParseRoot(encodeProtos);
            m_Decode = ReferenceEquals(encodeProtos, decodeProtos) ? m_Encode : ProtoMessage.ParseRoot(decodeProtos);
        }

        // Null when the route is unknown or the message does not fit its description.
        public byte[] encode(string route, JsonObject msg)
        {
            ProtoMessage proto;
            if (route == null || msg == null || !m_Encode.TryGetValue(route, out proto)) return null;
            try
            {
                MemoryStream ms = new MemoryStream();
                proto.Write(ms, msg);
                return ms.ToArray();
            }
            catch (Exception e) when (e is InvalidDataException || e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                return null;
            }
        }

        public JsonObject decode(string route, byte[] buffer)
        {
            ProtoMessage proto;
            if (route == null || !m_Decode.TryGetValue(route, out proto))
            {
                throw new KeyNotFoundException("no proto for route " + route);
            }
            int pos = 0;
            return proto.Read(buffer, ref pos, buffer.Length);
        }
    }

    internal class ProtoField
    {
        public string Name;
        public string Option;
        public string Type;
        public int Tag;
        public ProtoMessage Message;
    }

    internal class ProtoMessage
    {
        private readonly ProtoMessage m_Parent;
        private readonly Dictionary<string, ProtoMessage> m_Nested = new Dictionary<string, ProtoMessage>();
        private readonly Dictionary<string, ProtoMessage> m_Root;
        private readonly List<ProtoField> m_Fields = new List<ProtoField>();
        private readonly Dictionary<int, ProtoField> m_ByTag = new Dictionary<int, ProtoField>();

        private ProtoMessage(ProtoMessage parent, Dictionary<string, ProtoMessage> root)
        {
            m_Parent = parent;
            m_Root = root;
        }

        public static Dictionary<string, ProtoMessage> ParseRoot(JsonObject protos)
        {
            Dictionary<string, ProtoMessage> root = new Dictionary<string, ProtoMessage>();
            List<ProtoMessage> all = new List<ProtoMessage>();
            foreach (KeyValuePair<string, object> kv in protos)
            {
                JsonObject body = kv.Value as JsonObject;
                if (body == null || kv.Key.StartsWith("__", StringComparison.Ordinal)) continue;
                string name = kv.Key.StartsWith("message ", StringComparison.Ordinal) ? kv.Key.Substring(8).Trim() : kv.Key;
                root[name] = Parse(body, null, root, all);
            }
            if (protos.TryGetValue("__messages", out object shared) && shared is JsonObject sharedObj)
            {
                foreach (KeyValuePair<string, object> kv in sharedObj)
                {
                    if (kv.Value is JsonObject body && !root.ContainsKey(kv.Key)) root[kv.Key] = Parse(body, null, root, all);
                }
            }
            foreach (ProtoMessage m in all)
            {
                foreach (ProtoField f in m.m_Fields)
                {
                    if (!IsScalar(f.Type))
                    {
                        f.Message = m.Resolve(f.Type);
                        if (f.Message == null) throw new InvalidDataException("proto type " + f.Type + " of field " + f.Name + " is not described");
                    }
                }
            }
            return root;
        }

        private static ProtoMessage Parse(JsonObject body, ProtoMessage parent, Dictionary<string, ProtoMessage> root, List<ProtoMessage> all)
        {
            ProtoMessage msg = new ProtoMessage(parent, root);
            all.Add(msg);
            foreach (KeyValuePair<string, object> kv in body)
            {
                string key = kv.Key.Trim();
                if (key.StartsWith("message ", StringComparison.Ordinal))
                {
                    msg.m_Nested[key.Substring(8).Trim()] = Parse((JsonObject)kv.Value, msg, root, all);
                }
                else if (key == "__messages")
                {
                    foreach (KeyValuePair<string, object> n in (JsonObject)kv.Value)
                    {
                        msg.m_Nested[n.Key] = Parse((JsonObject)n.Value, msg, root, all);
                    }
                }
                else if (key.StartsWith("__", StringComparison.Ordinal))
                {
                    continue;
                }
                else if (kv.Value is JsonObject def)
                {
                    msg.AddField(new ProtoField
                    {
                        Name = key,
                        Option = def.TryGetValue("option", out object opt) ? Convert.ToString(opt, CultureInfo.InvariantCulture).ToLowerInvariant() : "optional",
                        Type = Convert.ToString(def["type"], CultureInfo.InvariantCulture),
                        Tag = Convert.ToInt32(def["tag"], CultureInfo.InvariantCulture)
                    });
                }
                else
                {
                    string[] parts = key.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length != 3) throw new InvalidDataException("bad proto field " + key);
                    msg.AddField(new ProtoField { Option = parts[0].ToLowerInvariant(), Type = parts[1], Name = parts[2], Tag = Convert.ToInt32(kv.Value, CultureInfo.InvariantCulture) });
                }
            }
            return msg;
        }

        private void AddField(ProtoField f)
        {
            if (f.Tag <= 0 || m_ByTag.ContainsKey(f.Tag)) throw new InvalidDataException("bad or repeated tag " + f.Tag + " for field " + f.Name);
            m_Fields.Add(f);
            m_ByTag[f.Tag] = f;
        }

        private ProtoMessage Resolve(string type)
        {
            for (ProtoMessage m = this; m != null; m = m.m_Parent)
            {
                if (m.m_Nested.TryGetValue(type, out ProtoMessage found)) return found;
            }
            m_Root.TryGetValue(type, out ProtoMessage top);
            return top;
        }

        private static string Norm(string type)
        {
            return type.ToLowerInvariant();
        }

        private static bool IsScalar(string type)
        {
            switch (Norm(type))
            {
                case "int32": case "int64": case "uint32": case "uint64": case "sint32": case "sint64": case "bool":
                case "fixed32": case "sfixed32": case "fixed64": case "sfixed64": case "float": case "double":
                case "string": case "bytes":
                    return true;
                default:
                    return false;
            }
        }

        private static int WireType(ProtoField f)
        {
            switch (Norm(f.Type))
            {
                case "fixed32": case "sfixed32": case "float": return 5;
                case "fixed64": case "sfixed64": case "double": return 1;
                case "string": case "bytes": return 2;
                default: return f.Message != null ? 2 : 0;
            }
        }

        #region encode
        public void Write(Stream s, IDictionary<string, object> msg)
        {
            foreach (ProtoField f in m_Fields)
            {
                object value;
                if (!msg.TryGetValue(f.Name, out value) || value == null)
                {
                    if (f.Option == "required") throw new InvalidDataException("required field " + f.Name + " is missing");
                    continue;
                }
                value = Plain(value);
                if (f.Option == "repeated")
                {
                    if (!(value is IEnumerable) || value is string || value is IDictionary) throw new InvalidDataException("repeated field " + f.Name + " is not a list");
                    int wire = WireType(f);
                    if (wire == 2)
                    {
                        foreach (object item in (IEnumerable)value)
                        {
                            WriteVarint(s, ((ulong)f.Tag << 3) | 2);
                            WriteValue(s, f, Plain(item));
                        }
                    }
                    else
                    {
                        MemoryStream packed = new MemoryStream();
                        foreach (object item in (IEnumerable)value)
                        {
                            WriteValue(packed, f, Plain(item));
                        }
                        if (packed.Length == 0) continue;
                        WriteVarint(s, ((ulong)f.Tag << 3) | 2);
                        WriteVarint(s, (ulong)packed.Length);
                        packed.WriteTo(s);
                    }
                }
                else
                {
                    WriteVarint(s, ((ulong)f.Tag << 3) | (uint)WireType(f));
                    WriteValue(s, f, value);
                }
            }
        }

        private static object Plain(object v)
        {
            return v == null ? null : CodeStage.AntiCheat.ObscuredTypes.ObscuredValue.Unmask(v);
        }

        private static void WriteValue(Stream s, ProtoField f, object v)
        {
            if (f.Message != null)
            {
                IDictionary<string, object> sub = v as IDictionary<string, object>;
                if (sub == null) throw new InvalidDataException("field " + f.Name + " needs an object");
                MemoryStream inner = new MemoryStream();
                f.Message.Write(inner, sub);
                WriteVarint(s, (ulong)inner.Length);
                inner.WriteTo(s);
                return;
            }
            IFormatProvider inv = CultureInfo.InvariantCulture;
            switch (Norm(f.Type))
            {
                case "uint32": WriteVarint(s, Convert.ToUInt32(v, inv)); break;
                case "uint64": WriteVarint(s, Convert.ToUInt64(v, inv)); break;
                case "int32": WriteVarint(s, unchecked((ulong)(long)Convert.ToInt32(v, inv))); break;
                case "int64": WriteVarint(s, unchecked((ulong)Convert.ToInt64(v, inv))); break;
                case "sint32": { int n = Convert.ToInt32(v, inv); WriteVarint(s, (uint)((n << 1) ^ (n >> 31))); break; }
                case "sint64": { long n = Convert.ToInt64(v, inv); WriteVarint(s, unchecked((ulong)((n << 1) ^ (n >> 63)))); break; }
                case "bool": WriteVarint(s, Convert.ToBoolean(v, inv) ? 1UL : 0UL); break;
                case "fixed32": WriteLittle(s, Convert.ToUInt32(v, inv), 4); break;
                case "sfixed32": WriteLittle(s, unchecked((uint)Convert.ToInt32(v, inv)), 4); break;
                case "fixed64": WriteLittle(s, Convert.ToUInt64(v, inv), 8); break;
                case "sfixed64": WriteLittle(s, unchecked((ulong)Convert.ToInt64(v, inv)), 8); break;
                case "float": WriteLittle(s, (uint)BitConverter.SingleToInt32Bits(Convert.ToSingle(v, inv)), 4); break;
                case "double": WriteLittle(s, (ulong)BitConverter.DoubleToInt64Bits(Convert.ToDouble(v, inv)), 8); break;
                case "string":
                    {
                        byte[] b = Encoding.UTF8.GetBytes(Convert.ToString(v, inv));
                        WriteVarint(s, (ulong)b.Length);
                        s.Write(b, 0, b.Length);
                        break;
                    }
                case "bytes":
                    {
                        byte[] b = v as byte[] ?? Convert.FromBase64String(Convert.ToString(v, inv));
                        WriteVarint(s, (ulong)b.Length);
                        s.Write(b, 0, b.Length);
                        break;
                    }
            }
        }

        private static void WriteVarint(Stream s, ulong v)
        {
            while (v >= 0x80)
            {
                s.WriteByte((byte)(v | 0x80));
                v >>= 7;
            }
            s.WriteByte((byte)v);
        }

        private static void WriteLittle(Stream s, ulong v, int count)
        {
            for (int i = 0; i < count; i++)
            {
                s.WriteByte((byte)(v >> (8 * i)));
            }
        }
        #endregion

        #region decode
        public JsonObject Read(byte[] buf, ref int pos, int end)
        {
            JsonObject result = new JsonObject();
            while (pos < end)
            {
                ulong key = ReadVarint(buf, ref pos, end);
                int tag = (int)(key >> 3);
                int wire = (int)(key & 7);
                ProtoField f;
                if (!m_ByTag.TryGetValue(tag, out f))
                {
                    Skip(buf, ref pos, end, wire);
                    continue;
                }
                if (f.Option == "repeated")
                {
                    object list;
                    if (!result.TryGetValue(f.Name, out list)) result[f.Name] = list = new JsonArray();
                    if (wire == 2 && WireType(f) != 2)
                    {
                        int len = Length(buf, ref pos, end);
                        int stop = pos + len;
                        while (pos < stop)
                        {
                            ((JsonArray)list).Add(ReadValue(buf, ref pos, stop, f));
                        }
                    }
                    else
                    {
                        Expect(f, wire);
                        ((JsonArray)list).Add(ReadValue(buf, ref pos, end, f));
                    }
                }
                else
                {
                    Expect(f, wire);
                    object v = ReadValue(buf, ref pos, end, f);
                    if (f.Message != null && result.TryGetValue(f.Name, out object old) && old is JsonObject prev)
                    {
                        foreach (KeyValuePair<string, object> kv in (JsonObject)v) prev[kv.Key] = kv.Value;
                    }
                    else
                    {
                        result[f.Name] = v;
                    }
                }
            }
            if (pos != end) throw new InvalidDataException("protobuf message overruns its length");
            foreach (ProtoField f in m_Fields)
            {
                if (f.Option == "required" && !result.ContainsKey(f.Name)) throw new InvalidDataException("required field " + f.Name + " is missing");
            }
            return result;
        }

        private static void Expect(ProtoField f, int wire)
        {
            if (wire != WireType(f)) throw new InvalidDataException("field " + f.Name + " has wire type " + wire);
        }

        private static object ReadValue(byte[] buf, ref int pos, int end, ProtoField f)
        {
            if (f.Message != null)
            {
                int len = Length(buf, ref pos, end);
                return f.Message.Read(buf, ref pos, pos + len);
            }
            switch (Norm(f.Type))
            {
                case "uint32": return (long)(uint)ReadVarint(buf, ref pos, end);
                case "uint64": { ulong u = ReadVarint(buf, ref pos, end); return u <= long.MaxValue ? (object)(long)u : u; }
                case "int32": return (long)unchecked((int)ReadVarint(buf, ref pos, end));
                case "int64": return unchecked((long)ReadVarint(buf, ref pos, end));
                case "sint32": { uint u = (uint)ReadVarint(buf, ref pos, end); return (long)(int)((u >> 1) ^ (uint)-(int)(u & 1)); }
                case "sint64": { ulong u = ReadVarint(buf, ref pos, end); return (long)(u >> 1) ^ -(long)(u & 1); }
                case "bool": return ReadVarint(buf, ref pos, end) != 0;
                case "fixed32": return (long)(uint)ReadLittle(buf, ref pos, end, 4);
                case "sfixed32": return (long)unchecked((int)ReadLittle(buf, ref pos, end, 4));
                case "fixed64": { ulong u = ReadLittle(buf, ref pos, end, 8); return u <= long.MaxValue ? (object)(long)u : u; }
                case "sfixed64": return unchecked((long)ReadLittle(buf, ref pos, end, 8));
                case "float": return (double)BitConverter.Int32BitsToSingle((int)ReadLittle(buf, ref pos, end, 4));
                case "double": return BitConverter.Int64BitsToDouble((long)ReadLittle(buf, ref pos, end, 8));
                case "string":
                    {
                        int len = Length(buf, ref pos, end);
                        string str = Encoding.UTF8.GetString(buf, pos, len);
                        pos += len;
                        return str;
                    }
                default:
                    {
                        int len = Length(buf, ref pos, end);
                        byte[] b = new byte[len];
                        Array.Copy(buf, pos, b, 0, len);
                        pos += len;
                        return b;
                    }
            }
        }

        private static void Skip(byte[] buf, ref int pos, int end, int wire)
        {
            switch (wire)
            {
                case 0: ReadVarint(buf, ref pos, end); break;
                case 1: ReadLittle(buf, ref pos, end, 8); break;
                case 2: { int len = Length(buf, ref pos, end); pos += len; break; }
                case 5: ReadLittle(buf, ref pos, end, 4); break;
                default: throw new InvalidDataException("unknown wire type " + wire);
            }
        }

        private static int Length(byte[] buf, ref int pos, int end)
        {
            ulong len = ReadVarint(buf, ref pos, end);
            if (len > (ulong)(end - pos)) throw new InvalidDataException("protobuf length past the end");
            return (int)len;
        }

        private static ulong ReadVarint(byte[] buf, ref int pos, int end)
        {
            ulong v = 0;
            for (int shift = 0; shift < 64; shift += 7)
            {
                if (pos >= end) throw new InvalidDataException("truncated varint");
                byte b = buf[pos++];
                v |= (ulong)(b & 0x7f) << shift;
                if (b < 0x80) return v;
            }
            throw new InvalidDataException("varint too long");
        }

        private static ulong ReadLittle(byte[] buf, ref int pos, int end, int count)
        {
            if (end - pos < count) throw new InvalidDataException("truncated fixed value");
            ulong v = 0;
            for (int i = 0; i < count; i++)
            {
                v |= (ulong)buf[pos++] << (8 * i);
            }
            return v;
        }
        #endregion
    }
}

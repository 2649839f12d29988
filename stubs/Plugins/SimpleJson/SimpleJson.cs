// Stands in for the SimpleJson plug-in: JsonObject, JsonArray and the SimpleJson reader/writer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJson
{
    public class JsonObject : Dictionary<string, object>
    {
        public override string ToString()
        {
            return SimpleJson.SerializeObject(this);
        }
    }

    public class JsonArray : List<object>
    {
        public override string ToString()
        {
            return SimpleJson.SerializeObject(this);
        }
    }

    // Parsed numbers come back as long when they are integers that fit, otherwise as double.
    public static class SimpleJson
    {
        /// <summary>
        /// Malformed text throws System.Text.Json's JsonException here, while SimpleJson's own
        /// parser throws SerializationException.
        /// </summary>
        public static object DeserializeObject(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true }))
            {
                return Read(doc.RootElement);
            }
        }

        /// <summary>
        /// Internal here, whereas SimpleJson's SerializeObject is public, so code outside this
        /// assembly cannot call it directly.
        /// </summary>
        internal static string SerializeObject(object json)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    Write(w, json, 0);
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        private static object Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JsonObject obj = new JsonObject();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        obj[p.Name] = Read(p.Value);
                    }
                    return obj;
                case JsonValueKind.Array:
                    JsonArray arr = new JsonArray();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        arr.Add(Read(item));
                    }
                    return arr;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    if (e.TryGetInt64(out l)) return l;
                    return e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        private static void Write(Utf8JsonWriter w, object v, int depth)
        {
            if (depth > 64) throw new InvalidOperationException("JSON nesting too deep (a cycle?)");
            v = CodeStage.AntiCheat.ObscuredTypes.ObscuredValue.Unmask(v);
            switch (v)
            {
                case null: w.WriteNullValue(); return;
                case string s: w.WriteStringValue(s); return;
                case bool b: w.WriteBooleanValue(b); return;
                case char c: w.WriteStringValue(c.ToString()); return;
                case Enum en: w.WriteNumberValue(Convert.ToInt64(en, CultureInfo.InvariantCulture)); return;
                case float f: if (float.IsFinite(f)) w.WriteNumberValue(f); else w.WriteNullValue(); return;
                case double d: if (double.IsFinite(d)) w.WriteNumberValue(d); else w.WriteNullValue(); return;
                case decimal m: w.WriteNumberValue(m); return;
                case ulong ul: w.WriteNumberValue(ul); return;
                case sbyte: case byte: case short: case ushort: case int: case uint: case long:
                    w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture)); return;
                case IDictionary<string, object> dict:
                    w.WriteStartObject();
                    foreach (KeyValuePair<string, object> kv in dict)
                    {
                        w.WritePropertyName(kv.Key);
                        Write(w, kv.Value, depth + 1);
                    }
                    w.WriteEndObject();
                    return;
                case IDictionary map:
                    w.WriteStartObject();
                    foreach (DictionaryEntry kv in map)
                    {
                        w.WritePropertyName(Convert.ToString(kv.Key, CultureInfo.InvariantCulture));
                        Write(w, kv.Value, depth + 1);
                    }
                    w.WriteEndObject();
                    return;
                case IEnumerable list:
                    w.WriteStartArray();
                    foreach (object item in list)
                    {
                        Write(w, item, depth + 1);
                    }
                    w.WriteEndArray();
                    return;
                default:
                    // Any other object is written as its public fields and properties.
                    w.WriteStartObject();
                    Type t = v.GetType();
                    foreach (FieldInfo fi in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
                    {
                        w.WritePropertyName(fi.Name);
                        Write(w, fi.GetValue(v), depth + 1);
                    }
                    foreach (PropertyInfo pi in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                    {
                        if (!pi.CanRead || pi.GetIndexParameters().Length > 0) continue;
                        w.WritePropertyName(pi.Name);
                        Write(w, pi.GetValue(v), depth + 1);
                    }
                    w.WriteEndObject();
                    return;
            }
        }
    }
}

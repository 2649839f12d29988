// Stands in for the game server's command routing: decodes each request with json/protos and encodes the reply.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using PomeloProtobuf;
using SimpleJson;

namespace GameServer
{
    // The command's id is the URL path; the body is the request encoded with "<id>_request"; the
    // answer is the base64 text of the reply encoded with "<id>_respond" (or "normalcmd_respond").
    public class Server
    {
        // The same values as the game's CmdCode.
        public const int RespondSuccess = 0;
        public const int RespondFailed = 1;

        private readonly Protobuf m_Protobuf;
        private readonly JsonObject m_Protos;
        private readonly ServerState m_State;
        private readonly object m_CodecLock = new object();

        public Server(string protosJson, ServerState state)
        {
            m_Protos = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(protosJson);
            m_Protobuf = new Protobuf(m_Protos, m_Protos);
            m_State = state;
        }

        public void Handle(HttpListenerContext context)
        {
            try
            {
                string id = context.Request.Url.AbsolutePath.Trim('/');
                byte[] body;
                using (MemoryStream ms = new MemoryStream())
                {
                    context.Request.InputStream.CopyTo(ms);
                    body = ms.ToArray();
                }
                byte[] reply = Answer(id, body);
                if (reply == null)
                {
                    context.Response.StatusCode = 404;
                }
                else
                {
                    byte[] text = Encoding.UTF8.GetBytes(Convert.ToBase64String(reply));
                    context.Response.StatusCode = 200;
                    context.Response.ContentType = "text/plain";
                    context.Response.OutputStream.Write(text, 0, text.Length);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("request failed: " + e.Message);
                try
                {
                    context.Response.StatusCode = 400;
                }
                catch (ObjectDisposedException)
                {
                }
            }
            finally
            {
                try
                {
                    context.Response.Close();
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        // The encoded reply, or null for an unknown command.
        public byte[] Answer(string id, byte[] body)
        {
            string requestKey = id + "_request";
            if (!m_Protos.ContainsKey(requestKey))
            {
                return null;
            }
            JsonObject request;
            lock (m_CodecLock)
            {
                request = m_Protobuf.decode(requestKey, body);
            }
            JsonObject reply = new JsonObject();
            reply["CmdId"] = id;
            reply["Code"] = RespondSuccess;
            object uuid;
            if (request.TryGetValue("HTTPUUID", out uuid))
            {
                reply["HTTPUUID"] = uuid;
            }
            m_State.Answer(id, new Request(request), reply);
            string respondKey = m_Protos.ContainsKey(id + "_respond") ? id + "_respond" : "normalcmd_respond";
            lock (m_CodecLock)
            {
                return m_Protobuf.encode(respondKey, reply);
            }
        }
    }

    // Typed reads of a decoded request; a missing field reads as empty or zero.
    public class Request
    {
        private readonly JsonObject m_Json;

        public Request(JsonObject json)
        {
            m_Json = json;
        }

        public string Str(string key)
        {
            object v;
            return m_Json.TryGetValue(key, out v) && v != null ? Convert.ToString(v, CultureInfo.InvariantCulture) : string.Empty;
        }

        public int Int(string key)
        {
            object v;
            return m_Json.TryGetValue(key, out v) && v != null ? Convert.ToInt32(v, CultureInfo.InvariantCulture) : 0;
        }

        public List<string> List(string key)
        {
            List<string> list = new List<string>();
            object v;
            if (m_Json.TryGetValue(key, out v) && v is JsonArray array)
            {
                foreach (object item in array)
                {
                    list.Add(Convert.ToString(item, CultureInfo.InvariantCulture));
                }
            }
            return list;
        }
    }
}

/*
 * Sends protocol commands to an HTTP server and fetches image bytes by URL. The network work runs
 * on background threads, and the results are handed back to Unity's main thread. Send posts a
 * protobuf-encoded request from a CielaSpike async coroutine. The response callback decodes the
 * reply and queues a JsonObject, which Update passes to the handler chosen by the
 * HandlerFactoryBase. In-flight requests are tracked as HttpObjects so Update can time them out
 * and remove finished ones. Lists and queues shared between the callbacks and Update are accessed
 * under the single static m_lock, and Init must run before Update does anything.
 */
using UnityEngine;
using SimpleJson;
using System.Collections;
using System.Collections.Generic;
using System;
using CielaSpike;
using System.IO;
using System.Text;
using System.Net;
using System.Threading;
using PomeloProtobuf;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace PelviRio
{
    public class NetworkManager
    {

        private PomeloProtobuf.Protobuf m_Protobuf;
        private string m_HostUrl = "http://127.0.0.1:8080/";//http连接地址
        private float m_TimeOutTime = 30.0f;//超时时间

        private bool m_InitOk = false;//是否有效初始化
        private MonoBehaviour m_HostMono;//开启线程的主宿
        private bool m_InitNetworkOk;//初始化服务器链接是否有效
        private HandlerFactoryBase m_HandlerFactory;//处理工厂

        /// <summary>
        /// HttpObjects for requests that have been sent but not yet finished. Send adds to it and
        /// response threads scan it, so changes go through m_lock.
        /// </summary>
        private List<HttpObject> m_InProgramHttp = new List<HttpObject>();//发送后，得到回调前的http链接
        /// <summary>
        /// UUIDs of HttpObjects disposed on response threads. Update matches them against
        /// m_InProgramHttp to remove those objects.
        /// </summary>
        private List<string> m_DisposeHttpObj = new List<string>();
        /// <summary>
        /// Decoded responses, or error objects, queued by background callbacks. Update takes one
        /// per call.
        /// </summary>
        private Queue<JsonObject> m_ReceiveCmd = new Queue<JsonObject>();//收到的协议

        /// <summary>
        /// Pending image requests keyed by URL. An existing entry blocks a second request for the
        /// same URL until the response arrives or fails.
        /// </summary>
        private Dictionary<string, Callback<byte[], string>> m_NormalHttpObj = new Dictionary<string, Callback<byte[], string>>();
        private Queue<UrlImageObject> m_UrlImageObjReceive = new Queue<UrlImageObject>();
        /// <summary>
        /// Maps each image request back to its URL, since the async callback only receives the
        /// request object.
        /// </summary>
        private Dictionary<HttpWebRequest, string> m_UrlImageReq = new Dictionary<HttpWebRequest, string>();

        /// <summary>
        /// Created eagerly. The private constructor below leaves this as the only instance.
        /// </summary>
        private static NetworkManager m_Instance = new NetworkManager();
        private static System.Object m_lock = new System.Object();


        private NetworkManager() { }

        public static NetworkManager Instance { get { return m_Instance; } }

        public bool InitOk
        {
            get
            {
                return m_InitOk;
            }
        }
        /// <summary>
        /// 初始化，使用前必须初始化
        /// </summary>
        /// <param name="Hosturl"></param>
        public void Init(string Hosturl, HandlerFactoryBase Handler, MonoBehaviour HostMono)
        {
            // Only the first call takes effect. Later calls with other hosts or handlers are
            // ignored.
            if (!m_InitNetworkOk)
            {
                m_HostMono = HostMono;
                m_HostUrl = Hosturl;
                m_HandlerFactory = Handler;
                m_InitNetworkOk = true;
                m_InitOk = true;
                InitProtobuf();
            }
        }
        private void InitProtobuf()
        {
            // Builds the protobuf codec from the "json/protos" text asset. encode and decode
            // depend on this having run.
            TextAsset protoJsonFile = Resources.Load("json/protos") as TextAsset;
            JsonObject obj = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(protoJsonFile.text);
            m_Protobuf = new Protobuf(obj, obj);
        }
        /// <summary>
        /// 主循环
        /// </summary>
        public void Update()
        {
            if (m_InitOk)
            {
                JsonObject jsonObject = null;
                UrlImageObject urlImageObject = null;
                // Takes at most one command response and one image result per call, so a burst of
                // responses is spread over several calls.
                lock (m_lock)
                {
                    if (m_ReceiveCmd.Count > 0)
                    {
                        jsonObject = m_ReceiveCmd.Dequeue();
                    }
                    if (m_UrlImageObjReceive.Count > 0)
                    {
                        urlImageObject = m_UrlImageObjReceive.Dequeue();
                    }
                }
                if (jsonObject != null)
                {
                    CallExecuteByJson(jsonObject);
                }

                List<HttpObject> disposeHttpObjs = null;
                // Collects the in-flight objects whose UUIDs response threads reported as
                // disposed, so they can be removed after the timeout pass.
                for (int i = 0; i < m_DisposeHttpObj.Count; i++)
                {
                    lock (m_lock)
                    {
                        for (int j = 0; j < m_InProgramHttp.Count; j++)
                        {
                            if (m_InProgramHttp[j].UUID == m_DisposeHttpObj[i])
                            {
                                if (disposeHttpObjs == null)
                                {
                                    disposeHttpObjs = new List<HttpObject>();
                                }
                                disposeHttpObjs.Add(m_InProgramHttp[j]);
                            }
                        }
                    }
                }

                for (int i = 0; i < m_InProgramHttp.Count; i++)
                {
                    HttpObject ho = m_InProgramHttp[i];
                    // Disposed objects are skipped, so a request that has already been answered or
                    // has failed is not also reported as timed out.
                    if (!ho.IsDispose)
                    {
                        ho.Update(Time.deltaTime);
                        // The timer starts at m_TimeOutTime (30 seconds by default). Once it drops
                        // below zero after Update(Time.deltaTime), the request is disposed and the
                        // handler for its id receives a new message with code TimeOut.
                        if (ho.Timer < 0)
                        {
                            GameDebug.LogWarning("Cmd Time Out, id:" + ho.Id);
                            ho.Dispose();
                            if (disposeHttpObjs == null)
                            {
                                disposeHttpObjs = new List<HttpObject>();
                            }
                            disposeHttpObjs.Add(m_InProgramHttp[i]);
                            ProtocolMessage Cmd = GetCmdById(ho.Id);
                            if (Cmd != null)
                            {
                                Cmd.code = CmdCode.TimeOut;
                                INetworkHandlerBase handler = m_HandlerFactory.GetHandler(Cmd);
                                if (handler != null)
                                {
                                    handler.Execute(Cmd);
                                }
                            }
                        }
                    }
                }

                // Removal waits until after the loops, so m_InProgramHttp is not changed while it
                // is being indexed.
                if (disposeHttpObjs != null)
                {
                    for (int i = 0; i < disposeHttpObjs.Count; i++)
                    {
                        lock (m_lock)
                        {
                            m_InProgramHttp.Remove(disposeHttpObjs[i]);
                        }
                    }
                }

                if (urlImageObject != null)
                {
                    // Image callbacks run here, on the thread calling Update, rather than on the
                    // response thread.
                    urlImageObject.DoCallback();
                }
            }
        }


        /// <summary>
        /// 向服务器发送请求
        /// </summary>
        public bool Send(ProtocolMessage cmd)
        {
            // Returns false when Init has not supplied a host, the device reports no connectivity,
            // cmd is null, or an identical single-send command is still in flight.
            bool result = false;
            if (m_HostMono != null)
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    if (cmd != null)
                    {
                        if (IsCanSendMulti(cmd))
                        {
                            string url = m_HostUrl + cmd.GetId();

                            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                            HttpObject pc = new HttpObject(cmd.GetId(), req, m_TimeOutTime);
                            // The UUID is the HttpObject's hash code as text and is copied onto
                            // the command. A response carrying the same value under "HTTPUUID"
                            // disposes this object.
                            string uuid = pc.GetHashCode().ToString();
                            pc.UUID = uuid;
                            cmd.uuid = uuid;
                            ArchiveO ar = new ArchiveO(cmd);
                            ar.DoSomething(cmd);
                            lock (m_lock)
                            {
                                // Registered before the coroutine starts, so both the response
                                // path and the timeout path can find it.
                                m_InProgramHttp.Add(pc);
                            }
                            m_HostMono.StartCoroutineAsync(SendAsync(cmd, req, url));
                            GameDebug.Log("Send Cmd Id :" + cmd.GetId());
                            result = true;
                        }
                        else {
                            GameDebug.Log("The Same Cmd HadSend Id :" + cmd.GetId());
                        }
                    }
                }
                else
                {
                    GameDebug.LogWarning("Internet Is NotReachable!!!");
                }
            }
            return result;
        }


        private bool IsCanSendMulti(ProtocolMessage cmd)
        {
            bool result = true;
            // Commands allowed to be sent multiple times skip the scan. Others are refused while
            // any in-flight request has the same id.
            if (!cmd.CanSendMulti)
            {
                lock (m_lock)
                {
                    for (int i = 0; i < m_InProgramHttp.Count; i++)
                    {
                        if ((m_InProgramHttp[i] != null) && (m_InProgramHttp[i].Id == cmd.GetId()))
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        private IEnumerator SendAsync(ProtocolMessage cmd, HttpWebRequest req, string url)
        {
            // Sets the process-wide certificate check, which affects every HttpWebRequest, not
            // just this one.
            if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            }

            if ((!string.IsNullOrEmpty(cmd.JSONKEY_REQUEST)))
            {
                byte[] bs = new byte[2];
                lock (m_lock)
                {
                    // The shared codec is only used under m_lock, because send coroutines and
                    // response callbacks both call into it.
                    bs = encode(cmd.JSONKEY_REQUEST, cmd);
                }
                if (bs != null)
                {
                    req.Method = "POST";
                    req.ContentType = "application/octet-stream";
                    req.ContentLength = bs.Length;
                    using (Stream reqStream = req.GetRequestStream())
                    {
                        reqStream.Write(bs, 0, bs.Length);
                    }
                }
                else
                {
                    // Switches to Unity's main thread before logging and giving up. The HttpObject
                    // added in Send stays listed until Update times it out.
                    yield return Ninja.JumpToUnity;
                    GameDebug.LogWarning("Send Cmd Error bs is null :" + cmd.GetId());
                    yield break;
                }
            }

            // The response is handled in ReadGetCallback on another thread, not in this coroutine.
            yield return req.BeginGetResponse(new AsyncCallback(ReadGetCallback), req);
            //收到回调后，确保主逻辑 
            yield return Ninja.JumpToUnity;
        }

        //异步回掉，获得请求的回应
        private void ReadGetCallback(System.IAsyncResult asynchronousResult)
        {
            Receive(asynchronousResult);
        }

        private void Receive(System.IAsyncResult asynchronousResult)
        {
            HttpWebRequest req = (HttpWebRequest)asynchronousResult.AsyncState;
            // Drops the leading '/', so path "/Ping" yields command id "Ping". That id picks the
            // key used to decode the response.
            string url = req.Address.AbsolutePath.Substring(1);
            try
            {
                // End the operation
                HttpWebResponse response = (HttpWebResponse)req.EndGetResponse(asynchronousResult);
                string key = GetCmdById(url).JSONKEY_RESPOND;
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    using (Stream respStream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(respStream, Encoding.UTF8))
                        {
                            string strS = reader.ReadToEnd();
                            // The body is base64 text. It is turned into bytes and then
                            // protobuf-decoded with the command's response key.
                            byte[] strDe = System.Convert.FromBase64String(strS);

                            JsonObject receiveJsonObject = new JsonObject();
                            lock (m_lock)
                            {
                                receiveJsonObject = decode(key, strDe);
                            }
                            object obj;
                            // A response carrying "HTTPUUID" ends its in-flight object here, and
                            // Update then removes it from the list.
                            if (receiveJsonObject.TryGetValue("HTTPUUID", out obj))
                            {
                                DisposeHttpObj(obj.ToString());
                            }
                            lock (m_lock)
                            {
                                m_ReceiveCmd.Enqueue(receiveJsonObject);
                            }
                        }
                    }
                }
                response.Close();
            }
            catch (Exception e)
            {
                Debug.LogError("respond:" + e.Message);
                // Failures become a message with the command id and code ResolveFailed, so the
                // normal handler path reports them.
                JsonObject bo = new JsonObject();
                bo.Add("CmdId", url);
                bo.Add("Code", (int)CmdCode.ResolveFailed);
                lock (m_lock)
                {
                    for (int j = 0; j < m_InProgramHttp.Count; j++)
                    {
                        // A request that already timed out (its Request is null once disposed)
                        // was answered by its TimeOut.
                        if (m_InProgramHttp[j].Request == req)
                        {
                            m_InProgramHttp[j].Dispose();
                            m_DisposeHttpObj.Add(m_InProgramHttp[j].UUID);
                            m_ReceiveCmd.Enqueue(bo);
                            break;
                        }
                    }
                }
            }
        }

        public void GetUrlImage(string url, Callback<byte[], string> callback)//获取头像
        {
            if (m_HostMono != null)
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    lock (m_lock)
                    {
                        // Empty URLs and URLs that already have a pending request are ignored, and
                        // their callback is not called.
                        if (!string.IsNullOrEmpty(url) && !m_NormalHttpObj.ContainsKey(url))
                        {
                            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                            m_NormalHttpObj[url] = callback;
                            m_UrlImageReq[req] = url;
                            m_HostMono.StartCoroutineAsync(GetUrlImageAsync(req));
                        }
                    }
                }
                else
                {
                    GameDebug.LogWarning("Internet Is NotReachable!!!");
                }
            }
        }

        private IEnumerator GetUrlImageAsync(HttpWebRequest req)
        {
            if (req.Address.AbsoluteUri.StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            }
            yield return req.BeginGetResponse(new AsyncCallback(GetUrlImageCallback), req);
        }

        //异步回掉，获得请求的回应
        private void GetUrlImageCallback(System.IAsyncResult asynchronousResult)
        {
            GetUrlImageReceive(asynchronousResult);
        }

        private void GetUrlImageReceive(System.IAsyncResult asynchronousResult)
        {
            HttpWebRequest req = (HttpWebRequest)asynchronousResult.AsyncState;
            string url;
            lock (m_lock)
            {
                // The mapping is removed first, so the request entry is dropped whether or not the
                // response succeeds.
                url = m_UrlImageReq[req];
                m_UrlImageReq.Remove(req);
            }
            try
            {
                // End the operation
                HttpWebResponse response = (HttpWebResponse)req.EndGetResponse(asynchronousResult);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    using (BinaryReader binaryReader = new BinaryReader(response.GetResponseStream()))
                    {
                        // Reads at most 10485760 bytes (10 MiB). A larger body is cut to that
                        // length.
                        byte[] data = binaryReader.ReadBytes(10485760);//1024*1024*10;
                        lock (m_lock)
                        {
                            // The callback moves into the queue and leaves the pending map, which
                            // lets the same URL be requested again.
                            if (m_NormalHttpObj.ContainsKey(url))
                            {
                                UrlImageObject obj = new UrlImageObject();
                                obj.Url = url;
                                obj.Result = data;
                                obj.Callback = m_NormalHttpObj[url];
                                m_UrlImageObjReceive.Enqueue(obj);
                                m_NormalHttpObj.Remove(url);
                            }
                        }
                    }
                }
                response.Close();
            }
            catch (Exception e)
            {
                Debug.LogError("GetImageError:" + e.Message);
                lock (m_lock)
                {
                    // Clearing the pending entry on failure lets the URL be retried. The callback
                    // is never invoked in this case.
                    m_NormalHttpObj.Remove(url);
                }
            }
        }

        /// <summary>
        /// Called from response threads. The object is only marked here, and Update removes it from
        /// m_InProgramHttp.
        /// </summary>
        private void DisposeHttpObj(string uuid)
        {
            lock (m_lock)
            {
                for (int j = 0; j < m_InProgramHttp.Count; j++)
                {
                    if (uuid == m_InProgramHttp[j].UUID)
                    {
                        //处理回调函数调前
                        m_InProgramHttp[j].Dispose();
                        m_DisposeHttpObj.Add(uuid);
                        return;
                    }
                }
            }
        }

        public void CallExecuteByJson(JsonObject obj)
        {
            ProtocolMessage cmd = GetCmdByReceiveJson(obj);
            if (cmd != null)
            {
                GameDebug.Log("Receive cmd id:" + cmd.GetId());
                // Handlers receive the raw JsonObject here, whereas the timeout path in Update
                // passes a ProtocolMessage.
                m_HandlerFactory.GetHandler(cmd).Execute(obj);
            }
        }

        public ProtocolMessage GetCmdByReceiveJson(JsonObject obj)
        {
            object val_CmdId = null;
            string cmdId = string.Empty;
            // A missing "CmdId" leaves cmdId empty, and the lookup is then left to the protocol
            // factory.
            if (obj.TryGetValue("CmdId", out val_CmdId))
            {
                cmdId = val_CmdId.ToString();
            }
            return GetCmdById(cmdId);
        }

        public ProtocolMessage GetCmdById(string Id)
        {
            return (ProtocolMessage)m_HandlerFactory.ProtocolFactory.CreateProtocolMessage(Id);
        }

        public byte[] encode(string key, JsonObject json)
        {
            return m_Protobuf.encode(key, json);
        }

        public JsonObject decode(string key, byte[] msg)
        {
            return m_Protobuf.decode(key, msg);
        }

        /// <summary>
        /// Accepts a server certificate only when there are no SSL policy errors.
        /// </summary>
        private bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }

        public void DebugCode(uint code)
        {
            // Logs the name of the ErrorCode member that matches code, or the number itself when
            // no member matches.
            GameDebug.LogError(((ErrorCode)code).ToString());
        }
    }
}

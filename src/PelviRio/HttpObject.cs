using System.Net;

namespace PelviRio
{
    /// <summary>
    /// A request in flight: its command id, the uuid its reply must echo, and the time left before
    /// it counts as timed out.
    /// </summary>
    public class HttpObject
    {
        private string m_Id;
        private string m_UUID = string.Empty;
        private float m_Timer;
        private HttpWebRequest m_Request;
        private volatile bool m_IsDispose = false;

        public HttpObject(string id, HttpWebRequest req, float timeoutSec)
        {
            m_Id = id;
            m_Request = req;
            m_Timer = timeoutSec;
        }

        public string Id
        {
            get { return m_Id; }
        }

        public string UUID
        {
            get { return m_UUID; }
            set { m_UUID = value; }
        }

        public float Timer
        {
            get { return m_Timer; }
        }

        public HttpWebRequest Request
        {
            get { return m_Request; }
        }

        public bool IsDispose
        {
            get { return m_IsDispose; }
        }

        public void Update(float dt)
        {
            m_Timer -= dt;
        }

        /// <summary>
        /// The reply arrived or the time ran out: it stops counting down.
        /// </summary>
        public void Dispose()
        {
            m_IsDispose = true;
            m_Request = null;
        }
    }
}

// Stands in for the Adjust attribution SDK (the game's Android bridge): keeps its settings here and sends nothing.
using System.Collections.Generic;

namespace com.adjust.sdk
{
    public static class Util
    {
        public enum Environment { Production }

        public enum LogLevel { Info }
    }

    public interface IAdjust
    {
        void appDidLaunch(string appToken, Util.Environment environment, Util.LogLevel logLevel, bool eventBuffering);
        void setUrl(string url);
        void setChannel(string channel);
        void setVersion(string version);
        void setAppName(string appName);
        void setUserId(string userId);
        void onResume();
        void onPause();
        void trackEvent(string eventToken, Dictionary<string, string> parameters);
        void trackRevenue(double cents, string eventToken, Dictionary<string, string> parameters);
    }

    public class AdjustAndroid : IAdjust
    {
        private string m_AppToken;
        private Util.Environment m_Environment;
        private string m_Url;
        private string m_Channel;
        private string m_Version;
        private string m_AppName;
        private string m_UserId;
        private bool m_Paused;

        /// <summary>
        /// The log level and event buffering flag are ignored here, while the Adjust SDK applies
        /// both when it starts.
        /// </summary>
        public void appDidLaunch(string appToken, Util.Environment environment, Util.LogLevel logLevel, bool eventBuffering)
        {
            m_AppToken = appToken;
            m_Environment = environment;
        }

        public void setUrl(string url) { m_Url = url; }
        public void setChannel(string channel) { m_Channel = channel; }
        public void setVersion(string version) { m_Version = version; }
        public void setAppName(string appName) { m_AppName = appName; }
        public void setUserId(string userId) { m_UserId = userId; }
        public void onResume() { m_Paused = false; }
        public void onPause() { m_Paused = true; }
        public void trackEvent(string eventToken, Dictionary<string, string> parameters) { }
        public void trackRevenue(double cents, string eventToken, Dictionary<string, string> parameters) { }
    }
}

using System;
using System.Globalization;
using PelviRio;
using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// The game's clock: the server's time once it is known, else the device's, carried forward by
    /// the engine's real-time clock so it keeps running with the frame loop. Time stamps are Unix
    /// seconds (UTC) written as text.
    /// </summary>
    public class TimeManager : Singleton<TimeManager>
    {
        #region FIELDS

        private static readonly DateTime UNIXSTART = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private bool m_HadInit = false;
        private bool m_HadServerTime = false;
        //基准时间(UTC)及其对应的引擎运行时间.
        private DateTime m_BaseTime;
        private double m_BaseRunTime;
        //调试用的时间偏移(分钟).
        private int m_DebugTime = 0;

        #endregion

        #region PROPERTY

        /// <summary>
        /// Debug shift of the clock, in minutes.
        /// </summary>
        public int DebugTime
        {
            get { return m_DebugTime; }
            set { m_DebugTime = value; }
        }

        #endregion

        #region PUBLIC Function

        /// <summary>
        /// Starts the clock from the device's time, once; server time, once set, takes over.
        /// </summary>
        public void InitLocalTime()
        {
            if (!m_HadInit)
            {
                SetBase(DateTime.UtcNow);
                m_HadInit = true;
            }
        }

        /// <summary>
        /// Sets the clock from a server time stamp (Unix seconds).
        /// </summary>
        public void SetServerTime(long serverStamp)
        {
            SetBase(UNIXSTART.AddSeconds(serverStamp));
            m_HadServerTime = true;
            m_HadInit = true;
        }

        public bool HadServerTime()
        {
            return m_HadServerTime;
        }

        /// <summary>
        /// Seconds the engine has been running.
        /// </summary>
        public double GetDeviceRunTime()
        {
            return Time.realtimeSinceStartup;
        }

        /// <summary>
        /// The current local time.
        /// </summary>
        public DateTime GetTimeNow()
        {
            return GetUtcNow().ToLocalTime();
        }

        public string GetTimeNowStamp()
        {
            return GetTimeStamp(GetUtcNow(), false);
        }

        /// <summary>
        /// The stamp of time; isLocal tells whether time is a local time (true) or a UTC time.
        /// </summary>
        public string GetTimeStamp(DateTime time, bool isLocal)
        {
            DateTime utc = isLocal ? DateTime.SpecifyKind(time, DateTimeKind.Local).ToUniversalTime() : DateTime.SpecifyKind(time, DateTimeKind.Utc);
            long seconds = (long)Math.Floor((utc - UNIXSTART).TotalSeconds);
            return seconds.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The local time of a stamp; an empty or unreadable stamp gives the start of the stamps (1970).
        /// </summary>
        public DateTime GetTime(string stamp)
        {
            long seconds = 0;
            if (!string.IsNullOrEmpty(stamp))
            {
                long.TryParse(stamp.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out seconds);
            }
            return UNIXSTART.AddSeconds(seconds).ToLocalTime();
        }

        /// <summary>
        /// time minus now: negative once time has passed.
        /// </summary>
        public TimeSpan GetLeftTime(DateTime time)
        {
            return time - GetTimeNow();
        }

        public TimeSpan GetLeftTime(string stamp)
        {
            return GetLeftTime(GetTime(stamp));
        }

        /// <summary>
        /// True when today is a later day than the stamp's (or the stamp is empty): the daily rules
        /// start over.
        /// </summary>
        public bool IsNewDay(string stamp)
        {
            if (string.IsNullOrEmpty(stamp))
            {
                return true;
            }
            return GetTimeNow().Date > GetTime(stamp).Date;
        }

        #endregion

        #region PRIVATE Function

        private void SetBase(DateTime utc)
        {
            m_BaseTime = utc;
            m_BaseRunTime = Time.realtimeSinceStartup;
        }

        private DateTime GetUtcNow()
        {
            if (!m_HadInit)
            {
                InitLocalTime();
            }
            double passed = Time.realtimeSinceStartup - m_BaseRunTime;
            return m_BaseTime.AddSeconds(passed).AddMinutes(m_DebugTime);
        }

        #endregion
    }
}

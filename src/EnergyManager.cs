using System;
using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// The player's energy: below the cap of the energy level, one point comes back every
    /// GameConfigData.ReplyEnergyTime seconds of game time (TimeManager, which runs on the engine's
    /// clock). The timer resumes from the time and seconds saved with the info data, so time spent
    /// away counts too.
    /// </summary>
    public class EnergyManager : Singleton<EnergyManager>
    {
        #region FIELDS

        private bool m_Init = false;
        //距离下一点体力的秒数.
        private float m_LastTimer = 0;
        private bool m_IsStartTimer = false;
        private DateTime m_LastCheckTime;

        #endregion

        #region PROPERTY

        /// <summary>
        /// Seconds left to the next energy point.
        /// </summary>
        public float LastTimer
        {
            get { return m_LastTimer; }
        }

        /// <summary>
        /// True while energy is below the cap and coming back.
        /// </summary>
        public bool IsStartTimer
        {
            get { return m_IsStartTimer; }
        }

        /// <summary>
        /// Time to the next energy point.
        /// </summary>
        public TimeSpan LastOneEnergyTime
        {
            get { return m_IsStartTimer ? TimeSpan.FromSeconds(Math.Ceiling(m_LastTimer)) : TimeSpan.Zero; }
        }

        /// <summary>
        /// Time until energy is back at the cap.
        /// </summary>
        public TimeSpan LastAllEnergyTime
        {
            get
            {
                if (!m_IsStartTimer)
                {
                    return TimeSpan.Zero;
                }
                UserCurrencyData currency = Singleton<UserDataManager>.Instance.UserCurrencyData;
                int missing = currency.GetMaxEnergy() - currency.Energy;
                return TimeSpan.FromSeconds(Math.Ceiling(m_LastTimer) + (double)(missing - 1) * ReplyTime);
            }
        }

        private int ReplyTime
        {
            get { return Math.Max(1, GameConfigDataManager.Instance.ReplyEnergyTime); }
        }

        #endregion

        #region PUBLIC Function

        /// <summary>
        /// Resumes the timer from the info data and gives the energy earned since it was saved.
        /// </summary>
        public void Init()
        {
            UserInfoData info = Singleton<UserDataManager>.Instance.UserInfoData;
            m_LastTimer = info.OnEnergyLastReplySec;
            if (m_LastTimer <= 0 || m_LastTimer > ReplyTime)
            {
                m_LastTimer = ReplyTime;
            }
            if (string.IsNullOrEmpty(info.OnEnergyReplyTime))
            {
                m_LastCheckTime = Singleton<TimeManager>.Instance.GetTimeNow();
            }
            else
            {
                m_LastCheckTime = Singleton<TimeManager>.Instance.GetTime(info.OnEnergyReplyTime);
            }
            m_Init = true;
            CheckEnergy();
        }

        /// <summary>
        /// Gives the energy earned while the game was away.
        /// </summary>
        public void OnGameResume()
        {
            if (m_Init)
            {
                CheckEnergy();
            }
        }

        #endregion

        #region PRIVATE Function

        private void Update()
        {
            if (m_Init)
            {
                CheckEnergy();
            }
        }

        private void CheckEnergy()
        {
            UserDataManager user = Singleton<UserDataManager>.Instance;
            if (user == null || !user.InitOk)
            {
                return;
            }
            DateTime now = Singleton<TimeManager>.Instance.GetTimeNow();
            double passed = Math.Max(0, (now - m_LastCheckTime).TotalSeconds);
            m_LastCheckTime = now;

            int energy = user.UserCurrencyData.Energy;
            int max = user.UserCurrencyData.GetMaxEnergy();
            int replyTime = ReplyTime;
            if (energy >= max)
            {
                m_IsStartTimer = false;
                m_LastTimer = replyTime;
                return;
            }

            m_IsStartTimer = true;
            double left = m_LastTimer - passed;
            int gain = 0;
            while (left <= 0 && energy + gain < max)
            {
                gain++;
                left += replyTime;
            }
            if (energy + gain >= max)
            {
                m_IsStartTimer = false;
                left = replyTime;
            }
            m_LastTimer = (float)left;
            if (gain > 0)
            {
                // AddEnergy saves the currency and the timer (time now, seconds left).
                user.AddEnergy(gain);
            }
        }

        #endregion
    }
}

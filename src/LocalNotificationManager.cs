/*
 * Schedules local device notifications when the app is paused and cancels them on resume and at
 * startup. Notification IDs come from an increasing counter, which is kept in PlayerPrefs.
 * Cancelling every ID below that counter removes notifications scheduled in earlier sessions too.
 * Scheduling only happens once user data is initialised and the user has app push enabled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PelviRio;

namespace Garvibex
{
    public class LocalNotificationManager : Singleton<LocalNotificationManager>
    {
        /// <summary>
        /// Next notification ID to issue. Issued IDs run from 1 up to one below this value, and the
        /// counter is never reset.
        /// </summary>
        private int m_AndroidNotifiId = 1;
        public LocalNotificationManager()
        {
        }

        private void NotificationMessage(string message, double DelaySec)
        {
            // A zero or negative delay schedules nothing. Fractional seconds are truncated.
            if (DelaySec > 0)
            {
                int notifiID = m_AndroidNotifiId++;
                LocalNotification.SendNotification(notifiID, (long)(DelaySec), "猫之茗",
                    message, new Color32(0xff, 0x44, 0x44, 255), true, true, true, "");
            }
        }

        private void NotificationMessageRepeat(string message, int hour)
        {
            int year = System.DateTime.Now.Year;
            int month = System.DateTime.Now.Month;
            int day = System.DateTime.Now.Day;

            // The next occurrence of the given hour is found. At 14:30 with hour 12, the delay is
            // -9000 s; adding 86400 gives 77400 s, which is tomorrow at 12:00. The notification
            // then repeats every 86400 s.
            DateTime notificationTime = new DateTime(year, month, day, hour, 0, 0);
            TimeSpan t = notificationTime - System.DateTime.Now;
            double delaySec = t.TotalSeconds;
            if (delaySec < 0)
            {
                delaySec = delaySec + 24 * 60 * 60;
            }
            int notifiID = m_AndroidNotifiId++;
            LocalNotification.SendRepeatingNotification(notifiID, (long)(delaySec), 24 * 60 * 60, "猫之茗", 
                message, new Color32(0xff, 0x44, 0x44, 255), true, true, true, "");
        }

        void Awake()
        {
            // The counter is restored first, so the cancel loop also covers IDs issued before the
            // app restarted.
            m_AndroidNotifiId = PlayerPrefs.GetInt("LocalNotificationNextId", 1);
            CleanNotification();
        }

        void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                bool b = PelviRio.Singleton<UserDataManager>.Instance.InitOk;
                if (b && PelviRio.Singleton<UserDataManager>.Instance.UserInfoData != null && PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.IsAppPushOpen)
                {
                    if (PelviRio.Singleton<EnergyManager>.Instance.IsStartTimer)
                    {
                        NotificationMessage(GameUtility.GetString(StringType.EnergyRelayTip), PelviRio.Singleton<EnergyManager>.Instance.LastAllEnergyTime.TotalSeconds);
                    }

                    HeroData data = Singleton<UserDataManager>.Instance.UserCharacterData.HeroData;
                    if (data.InProgressLearnBlock != BlockType.None && data.StartLearnMin > 0)
                    {
                        TimeSpan t = Singleton<TimeManager>.Instance.GetLeftTime(data.StartLearnTime);
                        // With StartLearnMin 30 and t at -10 minutes, left is 10, which is below
                        // 30. The delay is then 1800 - 600 = 1200 s.
                        double left = -t.TotalMinutes;
                        if (left < data.StartLearnMin)
                        {
                            double totalSec = data.StartLearnMin * 60 + t.TotalSeconds;
                            NotificationMessage(GameUtility.GetString(StringType.CanLvUpNotification), totalSec);
                        }
                    }

                    // Each entry is in minutes and becomes seconds. Entries of zero or less are
                    // dropped by NotificationMessage.
                    List<int> min = Garvibex.UserDataManager.Instance.UserInfoData.GetFruitGrowEndTime();
                    for (int i = 0; i < min.Count; ++i)
                    {
                        double totalSec = min[i] * 60;
                        NotificationMessage(GameUtility.GetString(StringType.WorldTreeNotification), totalSec);
                    }

                    // Three daily reminders are scheduled, at midnight, noon and 18:00.
                    NotificationMessageRepeat(GameUtility.GetString(StringType.CanSignNotication), 0);
                    NotificationMessageRepeat(GameUtility.GetString(StringType.CanSignNotication), 12);
                    NotificationMessageRepeat(GameUtility.GetString(StringType.CanSignNotication), 18);
                    // The counter is saved so that the next Awake or resume can cancel everything
                    // scheduled here.
                    PlayerPrefs.SetInt("LocalNotificationNextId", m_AndroidNotifiId);
                    PlayerPrefs.Save();
                }
            }
            else
            {
                CleanNotification();
            }
        }

        private void CleanNotification()
        {
            // Cancels each ID from 1 to one below the counter.
            for (int i = 1; i < m_AndroidNotifiId; ++i)
            {
                LocalNotification.CancelNotification(i);
            }
        }
    }
}

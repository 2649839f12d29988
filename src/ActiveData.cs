/*
 * Holds one row of an activity table, read column by column in ParseCSV, and decides from the
 * current time whether the activity is open. CheckOpenTime writes the IsOpen and IsClose flags.
 * GetOpenScore and CompareTo then read IsOpen, so CheckOpenTime must run before sorting if the
 * order is to reflect the current time. Two helpers read ActiveArg2 as an integer for particular
 * activity types.
 */
using System;
using System.Collections.Generic;
using PelviRio;

namespace Garvibex
{
    public class ActiveData : CSVData, IComparable
    {
        ActiveType m_Type;
        DateTime m_StartTime;
        DateTime m_EndTime;
        /// <summary>
        /// Hour of day from which the activity opens, compared with now.Hour and inclusive.
        /// </summary>
        int m_OpenTimeInDay;
        /// <summary>
        /// Hour of day at which it stops and exclusive: with 10 and 22 it is open from 10:00 to
        /// 21:59, and any value not above OpenTimeInDay means it never opens.
        /// </summary>
        int m_EndTimeInDay;
        /// <summary>
        /// Weekday numbers as System.DayOfWeek counts them, Sunday 0 to Saturday 6; an empty list
        /// allows every day.
        /// </summary>
        List<int> m_OpenDayOfWeek;
        string m_ActiveName;
        string m_ActiveImage;
        int m_ActiveArg1;
        string m_ActiveArg2;
        string m_ActiveIcon;
        bool m_ActiveCanSee;
        /// <summary>
        /// Set by CheckOpenTime and by the manager; ParseCSV resets both flags to false.
        /// </summary>
        bool m_IsOpen;
        bool m_IsClose;

        public ActiveData()
        {
        }

        public ActiveType Type
        {
            get { return m_Type; }
        }

        public DateTime StartTime
        {
            get { return m_StartTime; }
        }

        public DateTime EndTime
        {
            get { return m_EndTime; }
        }

        public int OpenTimeInDay
        {
            get { return m_OpenTimeInDay; }
        }

        public int EndTimeInDay
        {
            get { return m_EndTimeInDay; }
        }

        public List<int> OpenDayOfWeek
        {
            get { return m_OpenDayOfWeek; }
        }

        public string ActiveName
        {
            get { return m_ActiveName; }
        }

        public string ActiveImage
        {
            get { return m_ActiveImage; }
        }

        public int ActiveArg1
        {
            get { return m_ActiveArg1; }
        }

        public string ActiveArg2
        {
            get { return m_ActiveArg2; }
        }

        public string ActiveIcon
        {
            get { return m_ActiveIcon; }
        }

        public bool ActiveCanSee
        {
            get { return m_ActiveCanSee; }
        }

        public bool IsOpen
        {
            get { return m_IsOpen; }
            set{m_IsOpen = value;}
        }

        public bool IsClose
        {
            get { return m_IsClose; }
            set{m_IsClose = value;}
        }

        /// <summary>
        /// Reads the columns strictly in this order, so the table's column order must match; always
        /// returns true.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            bool result = true;
            CSVUtility csv = new CSVUtility(ItemData);

            m_Id = csv.GetInt;
            m_Type = (ActiveType)csv.GetInt;
            // Start and end are read to the hour in the form yyyy-MM-dd HH, so no minutes are
            // stored.
            m_StartTime = csv.GetDateTime("yyyy-MM-dd HH");
            m_EndTime = csv.GetDateTime("yyyy-MM-dd HH");
            m_OpenTimeInDay = csv.GetInt;
            m_EndTimeInDay = csv.GetInt;
            m_OpenDayOfWeek = csv.GetIntList;
            m_ActiveName = csv.GetString;
            m_ActiveImage = csv.GetString;
            m_ActiveArg1 = csv.GetInt;
            m_ActiveArg2 = csv.GetString;
            m_ActiveIcon = csv.GetString;
            m_ActiveCanSee = csv.GetBool;
            m_IsOpen = false;
            m_IsClose = false;
            return result;
        }

        /// <summary>
        /// Returns true and sets IsOpen only when every gate passes: the span GetLeftTime gives to
        /// the start is negative, the span to the end is positive, the current hour lies in
        /// [OpenTimeInDay, EndTimeInDay), and today's weekday is allowed.
        /// </summary>
        public bool CheckOpenTime()
        {
            bool result = false;
            TimeSpan starttime = TimeManager.Instance.GetLeftTime(m_StartTime);
            TimeSpan endtimespan = TimeManager.Instance.GetLeftTime(m_EndTime);
            DateTime now = TimeManager.Instance.GetTimeNow();

            // IsOpen is cleared first so that any failed gate leaves it false; IsClose is only
            // ever set here, never cleared.
            m_IsOpen = false;
            bool isindayofweek = false;
            if (m_OpenDayOfWeek.Count == 0 || m_OpenDayOfWeek.Contains((int)now.DayOfWeek))
            {
                isindayofweek = true;
            }

            if (starttime.TotalHours < 0 && endtimespan.TotalHours > 0
                 && now.Hour >= m_OpenTimeInDay && now.Hour < m_EndTimeInDay
                 && isindayofweek)
            {
                m_IsOpen = true;
                result = true;
            }
            else if (endtimespan.TotalHours < 0)
            {
                // Reached only when the end span is negative, not when just the daily hour or
                // weekday gate fails.
                m_IsClose = true;
            }

            return result;
        }

        /// <summary>
        /// Returns 0 unless the type is RandomBoss; a non-numeric, null or overflowing ActiveArg2
        /// makes int.Parse throw, which is logged and also yields 0.
        /// </summary>
        public int GetRandomBossLevelId()
        {
            int back = 0;

            if (m_Type == ActiveType.RandomBoss)
            {
                try
                {
                    back = int.Parse(m_ActiveArg2);
                }
                catch (Exception ex)
                {
                    GameDebug.LogWarning(ex.Message);
                }
            }

            return back;
        }

        /// <summary>
        /// Parses ActiveArg2 the same way, but only for Recharge activities.
        /// </summary>
        public int GetReChargeCountCount()
        {
            int back = 0;

            if (m_Type == ActiveType.Recharge)
            {
                try
                {
                    back = int.Parse(m_ActiveArg2);
                }
                catch (Exception ex)
                {
                    GameDebug.LogWarning(ex.Message);
                }
            }

            return back;
        }

        /// <summary>
        /// Orders by Id minus the open score, ascending: an open row with Id 5 gives -9995 and
        /// sorts ahead of a closed row with Id 3, which gives 3. Open rows lead only while ids stay
        /// less than 10000 apart.
        /// </summary>
        public int CompareTo(object obj)
        {
            int sub = 0;
            ActiveData other = obj as ActiveData;
            sub = this.m_Id - GetOpenScore() - (other.m_Id - other.GetOpenScore());
            return sub;
        }

        /// <summary>
        /// The 10000 weight that CompareTo subtracts for an open row.
        /// </summary>
        public int GetOpenScore()
        {
            int score = 0;
            if (this.m_IsOpen)
            {
                score = 10000;
            }

            return score;
        }
    }
}

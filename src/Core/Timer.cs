using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.Core
{
    /// <summary>
    /// A delayed-call queue ticked by its owner: each event waits its delay in game time and is
    /// then called once. Events added while others are being called wait for the next tick.
    /// </summary>
    public class Timer
    {
        List<TimerEvent> m_events = new List<TimerEvent>();

        public void AddTimerEvent(float delay, TimerCallback callback)
        {
            AddTimerEvent(new TimerEvent(delay, callback));
        }

        public void AddTimerEvent(TimerEvent timerEvent)
        {
            if (timerEvent != null)
            {
                m_events.Add(timerEvent);
            }
        }

        /// <summary>
        /// Every pending event that calls this callback is dropped.
        /// </summary>
        public void RemoveTimerEvent(TimerCallback callback)
        {
            for (int i = m_events.Count - 1; i >= 0; --i)
            {
                if (m_events[i].IsCallback(callback))
                {
                    m_events[i].Cancel();
                    m_events.RemoveAt(i);
                }
            }
        }

        public void RemoveAllTimerEvent()
        {
            for (int i = 0; i < m_events.Count; ++i)
            {
                m_events[i].Cancel();
            }
            m_events.Clear();
        }

        /// <summary>
        /// Advances every event by this frame's time and calls the ones that fall due, in the order
        /// they were added.
        /// </summary>
        public void Update()
        {
            if (m_events.Count == 0)
            {
                return;
            }

            float delta = Time.deltaTime;
            List<TimerEvent> due = null;
            for (int i = 0; i < m_events.Count; ++i)
            {
                if (m_events[i].Tick(delta))
                {
                    if (due == null)
                    {
                        due = new List<TimerEvent>();
                    }
                    due.Add(m_events[i]);
                }
            }

            if (due == null)
            {
                return;
            }

            for (int i = 0; i < due.Count; ++i)
            {
                m_events.Remove(due[i]);
            }

            for (int i = 0; i < due.Count; ++i)
            {
                due[i].Fire();
            }
        }
    }
}

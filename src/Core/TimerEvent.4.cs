/*
 * Delayed call carrying four arguments captured at construction; once due and uncancelled, Invoke
 * calls the four-argument callback with them in order.
 */
namespace Garvibex.Core
{
    public class TimerEvent<T1, T2, T3, T4> : TimerEvent
    {
        TimerCallback<T1, T2, T3, T4> m_callback;

        T1 m_arg1;

        T2 m_arg2;

        T3 m_arg3;

        T4 m_arg4;

        /// <summary>
        /// Only the base's delay is set; its plain callback stays null, so callback-based removal
        /// skips this event.
        /// </summary>
        public TimerEvent(float delay, TimerCallback<T1, T2, T3, T4> callback, T1 arg1, T2 arg2, T3 arg3, T4 arg4) : base(delay)
        {
            m_callback = callback;
            m_arg1 = arg1;
            m_arg2 = arg2;
            m_arg3 = arg3;
            m_arg4 = arg4;
        }

        protected override void Invoke()
        {
            if (m_callback != null)
            {
                m_callback(m_arg1, m_arg2, m_arg3, m_arg4);
            }
        }
    }
}

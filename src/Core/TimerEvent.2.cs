/*
 * Delayed call holding two arguments, fixed at construction and passed in order to the callback
 * when the timer fires it.
 */
namespace Garvibex.Core
{
    public class TimerEvent<T1, T2> : TimerEvent
    {
        TimerCallback<T1, T2> m_callback;

        T1 m_arg1;

        T2 m_arg2;

        /// <summary>
        /// The delay-only base constructor leaves the plain callback null, so RemoveTimerEvent
        /// cannot cancel this event.
        /// </summary>
        public TimerEvent(float delay, TimerCallback<T1, T2> callback, T1 arg1, T2 arg2) : base(delay)
        {
            m_callback = callback;
            m_arg1 = arg1;
            m_arg2 = arg2;
        }

        protected override void Invoke()
        {
            if (m_callback != null)
            {
                m_callback(m_arg1, m_arg2);
            }
        }
    }
}

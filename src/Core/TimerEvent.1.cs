/*
 * Delayed call with one stored argument: Fire skips it once cancelled, else Invoke passes the
 * argument to the callback, if any.
 */
namespace Garvibex.Core
{
    public class TimerEvent<T> : TimerEvent
    {
        TimerCallback<T> m_callback;

        T m_arg1;

        /// <summary>
        /// The base holds no plain callback, so Timer.RemoveTimerEvent never matches this event.
        /// </summary>
        public TimerEvent(float delay, TimerCallback<T> callback, T arg1) : base(delay)
        {
            m_callback = callback;
            m_arg1 = arg1;
        }

        protected override void Invoke()
        {
            if (m_callback != null)
            {
                m_callback(m_arg1);
            }
        }
    }
}

namespace Garvibex.Core
{
    /// <summary>
    /// One delayed call held by a Timer. The typed forms carry the arguments their callback is
    /// called with.
    /// </summary>
    public class TimerEvent
    {
        float m_delay;

        float m_elapsed;

        bool m_cancelled;

        TimerCallback m_callback;

        public float Delay { get { return m_delay; } }

        public TimerEvent(float delay, TimerCallback callback)
        {
            m_delay = delay;
            m_callback = callback;
        }

        protected TimerEvent(float delay)
        {
            m_delay = delay;
        }

        /// <summary>
        /// Adds the frame's time; true once the delay has passed.
        /// </summary>
        public bool Tick(float delta)
        {
            m_elapsed += delta;
            return m_elapsed >= m_delay;
        }

        public void Cancel()
        {
            m_cancelled = true;
        }

        public bool IsCallback(TimerCallback callback)
        {
            return m_callback != null && m_callback == callback;
        }

        public void Fire()
        {
            if (!m_cancelled)
            {
                Invoke();
            }
        }

        protected virtual void Invoke()
        {
            if (m_callback != null)
            {
                m_callback();
            }
        }
    }
}

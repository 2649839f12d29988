namespace Garvibex.Battle
{
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// One timed step of a battle sequence. Run starts it; it is over once IsEnd is true. Play runs
    /// it to its end inside a coroutine (BattleActionManager plays lists of them in order).
    /// </summary>
    public abstract class BattleAction
    {
        private bool m_IsEnd = false;
        private bool m_IsRunning = false;

        public bool IsEnd { get { return m_IsEnd; } }
        public bool IsRunning { get { return m_IsRunning; } }

        /// <summary>
        /// How long the action takes once run, in seconds (0 for one that ends at once).
        /// </summary>
        public virtual float Duration { get { return 0; } }

        public void Run()
        {
            m_IsEnd = false;
            m_IsRunning = true;
            OnRun();
        }

        protected abstract void OnRun();

        /// <summary>
        /// One frame of a running action.
        /// </summary>
        protected virtual void OnUpdate(float deltaTime)
        {
        }

        protected void End()
        {
            m_IsEnd = true;
            m_IsRunning = false;
        }

        public IEnumerator Play()
        {
            Run();
            while (!m_IsEnd)
            {
                yield return null;
                OnUpdate(Time.deltaTime);
            }
        }
    }
}

using System.Collections.Generic;

namespace PelviRio
{
    /// <summary>
    /// A plain state machine: holds its states, starts in the first one added, and moves along a
    /// transition of the current state (leaving hook, then entering hook).
    /// </summary>
    public class FSMSystem : IFSMSystem
    {
        private List<IFSMState> m_States = new List<IFSMState>();
        private IFSMState m_CurrentState;

        public IFSMState CurrentState { get { return m_CurrentState; } }
        public int CurrentStateID { get { return m_CurrentState != null ? m_CurrentState.GetUniqueId() : 0; } }

        public void AddState(IFSMState state)
        {
            if (!InvalidState.IsValidState(state))
            {
                GameDebug.LogError("FSMSystem: invalid state added");
                return;
            }
            if (m_States.Exists(s => s.GetUniqueId() == state.GetUniqueId()))
            {
                GameDebug.LogError("FSMSystem: state " + state + " added twice");
                return;
            }
            m_States.Add(state);
            if (m_CurrentState == null)
            {
                m_CurrentState = state;
            }
        }

        public IFSMState GetState(int id)
        {
            return m_States.Find(s => s.GetUniqueId() == id);
        }

        public bool IsValidState(IFSMState state)
        {
            return InvalidState.IsValidState(state) && m_States.Contains(state);
        }

        /// <summary>
        /// A transition the current state does not know is reported and ignored; one that leads to
        /// the current state does nothing.
        /// </summary>
        public void PerformTransition(IFSMTransition transition, IFSMHost host)
        {
            if (!InvalidTransition.IsValidTransition(transition) || m_CurrentState == null)
            {
                GameDebug.LogError("FSMSystem: invalid transition " + transition);
                return;
            }
            IFSMState next = m_CurrentState.GetNextState(transition);
            if (!IsValidState(next))
            {
                GameDebug.LogError("FSMSystem: " + m_CurrentState + " has no transition " + transition);
                return;
            }
            if (next != m_CurrentState)
            {
                m_CurrentState.DoBeforeLeaving(host);
                m_CurrentState = next;
                m_CurrentState.DoBeforeEntering(host);
            }
        }

        /// <summary>
        /// One step: the current state acts, then decides whether to move on.
        /// </summary>
        public void Update(IFSMHost host)
        {
            if (m_CurrentState != null)
            {
                m_CurrentState.Act(host);
                m_CurrentState.Reason(host);
            }
        }
    }
}

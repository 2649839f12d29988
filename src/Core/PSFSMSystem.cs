using System.Collections.Generic;
using PelviRio;

namespace Garvibex.Core
{
    /// <summary>
    /// The board's state machine: it starts in the first state added and moves along the
    /// transitions of its current state (leaving hook, then entering hook). The board ticks the
    /// current state itself every frame.
    /// </summary>
    public class PSFSMSystem : IFSMSystem
    {
        List<IFSMState> m_states = new List<IFSMState>();

        IFSMState m_currentState;

        public IFSMState CurrentState
        {
            get { return m_currentState; }
        }

        public int CurrentStateID
        {
            get { return m_currentState != null ? m_currentState.GetUniqueId() : 0; }
        }

        public void AddState(IFSMState state)
        {
            if (!InvalidState.IsValidState(state))
            {
                GameDebug.LogError("PSFSMSystem: invalid state added");
                return;
            }

            for (int i = 0; i < m_states.Count; i++)
            {
                if (m_states[i].GetUniqueId() == state.GetUniqueId())
                {
                    GameDebug.LogError("PSFSMSystem: state " + state + " added twice");
                    return;
                }
            }

            m_states.Add(state);

            if (m_currentState == null)
            {
                m_currentState = state;
            }
        }

        public bool IsValidState(IFSMState state)
        {
            return InvalidState.IsValidState(state) && m_states.Contains(state);
        }

        /// <summary>
        /// A transition the current state does not have is reported and ignored.
        /// </summary>
        public void PerformTransition(IFSMTransition transition, IFSMHost host)
        {
            if (!InvalidTransition.IsValidTransition(transition) || m_currentState == null)
            {
                GameDebug.LogError("PSFSMSystem: invalid transition " + transition);
                return;
            }

            IFSMState next = m_currentState.GetNextState(transition);
            if (!IsValidState(next))
            {
                GameDebug.LogError("PSFSMSystem: " + m_currentState + " has no " + transition);
                return;
            }

            m_currentState.DoBeforeLeaving(host);
            m_currentState = next;
            m_currentState.DoBeforeEntering(host);
        }

        /// <summary>
        /// Back to the first state, as on a freshly built board.
        /// </summary>
        public void Reset()
        {
            m_currentState = m_states.Count > 0 ? m_states[0] : null;
        }
    }
}

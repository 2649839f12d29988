using System.Collections.Generic;

namespace PelviRio
{
    /// <summary>
    /// Base of every state. Its transitions are kept by transition id: a transition created anew
    /// on each call still finds the state registered for its id.
    /// </summary>
    public abstract class FSMState : IFSMState
    {
        protected Dictionary<int, IFSMState> m_Map = new Dictionary<int, IFSMState>();

        public abstract int GetUniqueId();

        /// <summary>
        /// Invalid transitions and states are refused; a second state for the same id replaces
        /// the first.
        /// </summary>
        public virtual void AddTransition(IFSMTransition transition, IFSMState nextState)
        {
            if (!InvalidTransition.IsValidTransition(transition))
            {
                GameDebug.LogError("FSMState: invalid transition added to " + ToString());
                return;
            }
            if (!InvalidState.IsValidState(nextState))
            {
                GameDebug.LogError("FSMState: invalid next state for " + transition + " in " + ToString());
                return;
            }
            m_Map[transition.GetUniqueId()] = nextState;
        }

        public virtual void DeleteTransition(IFSMTransition transition)
        {
            if (InvalidTransition.IsValidTransition(transition))
            {
                m_Map.Remove(transition.GetUniqueId());
            }
        }

        /// <summary>
        /// The state registered for the transition's id, or the invalid state.
        /// </summary>
        public virtual IFSMState GetNextState(IFSMTransition transition)
        {
            IFSMState next;
            if (InvalidTransition.IsValidTransition(transition) && m_Map.TryGetValue(transition.GetUniqueId(), out next))
            {
                return next;
            }
            return InvalidState.Instance;
        }

        public virtual void DoBeforeEntering(IFSMHost host)
        {
        }

        public virtual void DoBeforeLeaving(IFSMHost host)
        {
        }

        public virtual void Reason(IFSMHost host)
        {
        }

        public virtual void Act(IFSMHost host)
        {
        }

        public override string ToString()
        {
            return GetType().Name + "(" + GetUniqueId() + ")";
        }
    }
}

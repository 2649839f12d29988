/*
 * Contract for a state: its id, transitions to next states, and entry, exit, Reason and Act hooks,
 * each given the host.
 */
namespace PelviRio
{
    public interface IFSMState
    {
        int GetUniqueId();
        void AddTransition(IFSMTransition transition, IFSMState nextState);
        IFSMState GetNextState(IFSMTransition transition);
        void DoBeforeEntering(IFSMHost host);
        void DoBeforeLeaving(IFSMHost host);
        void Reason(IFSMHost host);
        void Act(IFSMHost host);
    }
}

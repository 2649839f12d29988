/*
 * Exposes a machine's current state, transitions between states, and a state check.
 */
namespace PelviRio
{
    public interface IFSMSystem
    {
        IFSMState CurrentState { get; }
        void PerformTransition(IFSMTransition transition, IFSMHost host);
        bool IsValidState(IFSMState state);
    }
}

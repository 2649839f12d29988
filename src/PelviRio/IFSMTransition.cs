namespace PelviRio
{
    /// <summary>
    /// A transition between states. Transitions are matched by id, so two instances (or two
    /// classes) with the same id lead to the same next state.
    /// </summary>
    public interface IFSMTransition
    {
        int GetUniqueId();
    }
}

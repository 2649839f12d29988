namespace PelviRio
{
    /// <summary>
    /// The object a state machine runs for; every state hook is handed it.
    /// </summary>
    public interface IFSMHost
    {
    }
}

namespace Garvibex.Battle
{
    using PelviRio;

    /// <summary>
    /// Sends a character back to its idle pose.
    /// </summary>
    public class StartIdleTransition : IFSMTransition
    {
        public int GetUniqueId()
        {
            return (int)CharActionType.Idle;
        }

        public override string ToString()
        {
            return "Start Idle transition";
        }
    }
}

namespace Garvibex.Core
{
    /// <summary>
    /// Counts handed to a block's turn-range function by the agent that triggers it.
    /// </summary>
    public static class AgentType
    {
        /// <summary>
        /// An injection converts one neighbour per trigger.
        /// </summary>
        public const int Trigger = 1;
    }
}

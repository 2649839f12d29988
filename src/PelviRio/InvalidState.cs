namespace PelviRio
{
    /// <summary>
    /// The state a lookup answers when no state is registered: it has id 0 and does nothing.
    /// </summary>
    public sealed class InvalidState : FSMState
    {
        private static readonly InvalidState s_Instance = new InvalidState();
        public static InvalidState Instance { get { return s_Instance; } }

        private InvalidState()
        {
        }

        public override int GetUniqueId()
        {
            return 0;
        }

        public override void AddTransition(IFSMTransition transition, IFSMState nextState)
        {
        }

        /// <summary>
        /// False for null and for the invalid state.
        /// </summary>
        public static bool IsValidState(IFSMState state)
        {
            return state != null && !(state is InvalidState);
        }

        public override string ToString()
        {
            return "Invalid State";
        }
    }
}

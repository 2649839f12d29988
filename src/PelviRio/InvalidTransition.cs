namespace PelviRio
{
    /// <summary>
    /// The transition that leads nowhere: id 0.
    /// </summary>
    public sealed class InvalidTransition : IFSMTransition
    {
        private static readonly InvalidTransition s_Instance = new InvalidTransition();
        public static InvalidTransition Instance { get { return s_Instance; } }

        private InvalidTransition()
        {
        }

        public int GetUniqueId()
        {
            return 0;
        }

        /// <summary>
        /// False for null, for the invalid transition and for any transition with id 0.
        /// </summary>
        public static bool IsValidTransition(IFSMTransition transition)
        {
            return transition != null && !(transition is InvalidTransition) && transition.GetUniqueId() != 0;
        }

        public override string ToString()
        {
            return "Invalid Transition";
        }
    }
}

namespace Garvibex.Battle
{
    using PelviRio;

    /// <summary>
    /// Moves a character's FSM to the pose of the same id.
    /// </summary>
    public class CharacterTransition : IFSMTransition
    {
        private CharActionType m_Action;

        public CharacterTransition(CharActionType action)
        {
            m_Action = action;
        }

        public int GetUniqueId()
        {
            return (int)m_Action;
        }

        public override string ToString()
        {
            return "To " + m_Action + " transition";
        }
    }
}

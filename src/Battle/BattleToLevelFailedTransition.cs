namespace Garvibex.Battle
{
    using PelviRio;

    /// <summary>
    /// The level is lost (the fail state, id 5).
    /// </summary>
    public class BattleToLevelFailedTransition : IFSMTransition
    {
        public int GetUniqueId()
        {
            return 5;
        }

        public override string ToString()
        {
            return "To Level Failed transition";
        }
    }
}

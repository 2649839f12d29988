namespace Garvibex.Battle
{
    using PelviRio;

    /// <summary>
    /// Back to the player's move; id 2 like BattleStartPlayerMoveTransition, so both reach the player move state.
    /// </summary>
    public class StartPlayerMoveTransition : IFSMTransition
    {
        public int GetUniqueId()
        {
            return 2;
        }

        public override string ToString()
        {
            return "Start Player Move transition";
        }
    }
}

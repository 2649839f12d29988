namespace Garvibex.Battle
{
    using PelviRio;

    /// <summary>
    /// Hands the turn to the enemy (the enemy move state, id 3).
    /// </summary>
    public class BattleStartEnemyMoveTransition : IFSMTransition
    {
        public int GetUniqueId()
        {
            return 3;
        }

        public override string ToString()
        {
            return "Start Enemy Move transition";
        }
    }
}

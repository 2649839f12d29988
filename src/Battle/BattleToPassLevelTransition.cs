namespace Garvibex.Battle
{
    using PelviRio;

    /// <summary>
    /// The level is won (the pass level state, id 4).
    /// </summary>
    public class BattleToPassLevelTransition : IFSMTransition
    {
        public int GetUniqueId()
        {
            return 4;
        }

        public override string ToString()
        {
            return "To Pass Level transition";
        }
    }
}

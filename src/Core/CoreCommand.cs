namespace Garvibex.Core
{
    /// <summary>
    /// Base of the commands the board sends to the battle.
    /// </summary>
    public class CoreCommand
    {
        public CoreCommandType Type;
        public int DoCommandBattleTurn;
        public bool IsSwtiched;
    }
}

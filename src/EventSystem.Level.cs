using System;

namespace Garvibex
{
    /// <summary>
    /// The hub's part for the battle start, whose argument carries the LevelData.
    /// </summary>
    public partial class EventSystem
    {
        public event EventHandler<BattleInitArg> BattleInitEnd;
        public void FireBattleInitEndEvent(object sender, BattleInitArg arg)
        {
            if (BattleInitEnd != null)
            {
                BattleInitEnd(sender, arg);
            }
        }
    }
}

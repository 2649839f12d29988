using System;

namespace Garvibex
{
    /// <summary>
    /// The hub's part for the power-up button's event, whose argument carries the BlockProper and the UIBattleItem.
    /// </summary>
    public partial class EventSystem
    {
        public event EventHandler<BlockProperArg> BlockProperHandler;
        public void FireBlockProperEvent(object sender, BlockProperArg arg)
        {
            if (BlockProperHandler != null)
            {
                BlockProperHandler(sender, arg);
            }
        }
    }
}

/*
 * Adds events to the partial EventSystem hub for BattleTurnEndArg, BlockClickArg, BlockSwitchArg,
 * EliminateCollectArg and EliminateEndArg. Each Fire method checks its event for subscribers and
 * then calls them directly with the caller's sender and argument. It returns only after they have
 * all run.
 */
using System;

namespace Garvibex
{
    /// <summary>
    /// The hub's part for the board's events, whose arguments carry Coordinate and the Core commands.
    /// </summary>
    public partial class EventSystem
    {
        public event EventHandler<BattleTurnEndArg> BattleTurnEndHandler;
        public void FireBattleTurnEndEvent(object sender, BattleTurnEndArg arg)
        {
            if (BattleTurnEndHandler != null)
            {
                BattleTurnEndHandler(sender, arg);
            }
        }

        public event EventHandler<BlockClickArg> BlockClickHandler;
        public void FireBlockClickEvent(object sender, BlockClickArg arg)
        {
            if (BlockClickHandler != null)
            {
                BlockClickHandler(sender, arg);
            }
        }

        public event EventHandler<BlockSwitchArg> BlockSwitchHandler;
        public void FireBlockSwitchEvent(object sender, BlockSwitchArg arg)
        {
            if (BlockSwitchHandler != null)
            {
                BlockSwitchHandler(sender, arg);
            }
        }

        /// <summary>
        /// Every handler receives the same EliminateCollectArg object, so commands the handlers add
        /// to its Commands list are in that list for the sender once this call returns.
        /// </summary>
        public event EventHandler<EliminateCollectArg> EliminateCollectHandler;
        public void FireEliminateCollectEvent(object sender, EliminateCollectArg arg)
        {
            if (EliminateCollectHandler != null)
            {
                EliminateCollectHandler(sender, arg);
            }
        }

        public event EventHandler<EliminateEndArg> EliminateEndHandler;
        public void FireEliminateEndEvent(object sender, EliminateEndArg arg)
        {
            if (EliminateEndHandler != null)
            {
                EliminateEndHandler(sender, arg);
            }
        }
    }
}

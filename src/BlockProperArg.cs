/*
 * Event payload pairing a booster with its battle UI item.
 */
using System;
using Garvibex.UI;

namespace Garvibex
{
    public class BlockProperArg : EventArgs
    {
        public BlockProper Proper;
        public UIBattleItem Item;
    }
}

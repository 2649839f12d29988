/*
 * Event payload naming the two board cells of a block switch.
 */
using System;

namespace Garvibex
{
    public class BlockSwitchArg : EventArgs
    {
        public Coordinate fromCoord;
        public Coordinate toCoord;
    }
}

using System;
using Garvibex.Core;

namespace Garvibex
{
    public class EliminateEndArg : EventArgs
    {
        public CoreEliminateInfoCommand Command;
        /// <summary>
        /// True when the cascade began with the player's swap.
        /// </summary>
        public bool IsSwtich;
    }
}

using System;

namespace Garvibex
{
    public class WantedChangeIndexArg : EventArgs
    {
        /// <summary>
        /// True once the last bounty enemy is beaten.
        /// </summary>
        public bool complete;
        /// <summary>
        /// One-based index of the bounty enemy now fought.
        /// </summary>
        public int index;
    }
}

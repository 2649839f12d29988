using System;
using System.Collections.Generic;

namespace Garvibex
{
    public class EliminateArg : EventArgs
    {
        /// <summary>
        /// Block id to the number of those blocks eliminated.
        /// </summary>
        public Dictionary<int, int> Counter;
    }
}

using System;

namespace Garvibex
{
    public class CollectProperArg : EventArgs
    {
        /// <summary>
        /// Collect id of the power-up block that reached its button.
        /// </summary>
        public int Id;
        public int Count;
    }
}

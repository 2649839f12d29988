using System;

namespace Garvibex
{
    public class RefreshLimitArg : EventArgs
    {
        public AddType type;
        /// <summary>
        /// Moves or seconds to add (negative to take away), as type says.
        /// </summary>
        public int count;
    }
}

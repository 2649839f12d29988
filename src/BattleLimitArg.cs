using System;

namespace Garvibex
{
    public class BattleLimitArg : EventArgs
    {
        public LimitType type;
        /// <summary>
        /// Moves or seconds left, as type says.
        /// </summary>
        public float LimitValue;
    }
}

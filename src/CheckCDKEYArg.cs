using System;

namespace Garvibex
{
    public class CheckCDKEYArg : EventArgs
    {
        /// <summary>
        /// A CheckCDKEYCode value.
        /// </summary>
        public int code;
    }
}

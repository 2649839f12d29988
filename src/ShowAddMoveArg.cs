/*
 * Event data carrying a single LimitType value, in field type.
 */
using System;

namespace Garvibex
{
    public class ShowAddMoveArg : EventArgs
    {
        public LimitType type;
    }
}

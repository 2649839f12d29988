/*
 * Event arguments that carry a single flag, isshow, to handlers.
 */
using System;

namespace Garvibex
{
    public class HideBattleCameraArg : EventArgs
    {
        public bool isshow;
    }
}

/*
 * Event arguments that carry a single flag, isHide, to handlers.
 */
using System;

namespace Garvibex
{
    public class HideWorldCameraArg : EventArgs
    {
        public bool isHide;
    }
}

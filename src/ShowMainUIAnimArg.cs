/*
 * Event data with one flag, IsShow, for the main UI animation.
 */
using System;

namespace Garvibex
{
    public class ShowMainUIAnimArg : EventArgs
    {
        public bool IsShow;
    }
}

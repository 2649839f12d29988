/*
 * Event data with one flag, isShow, for showing the main UI.
 */
using System;

namespace Garvibex
{
    public class ShowMainUIArg : EventArgs
    {
        public bool isShow;
    }
}

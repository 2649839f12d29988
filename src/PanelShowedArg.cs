/*
 * Event arguments that pair a UIPanelType with an isShow flag for handlers.
 */
using System;
using Garvibex.UI;

namespace Garvibex
{
    public class PanelShowedArg : EventArgs
    {
        public UIPanelType type;
        public bool isShow;
    }
}

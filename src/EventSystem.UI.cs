using System;

namespace Garvibex
{
    /// <summary>
    /// The hub's part for the panels shown, whose argument carries the UIPanelType.
    /// </summary>
    public partial class EventSystem
    {
        public event EventHandler<PanelShowedArg> PanelShowedHandler;
        public void FirePanelShowedEvent(object sender, PanelShowedArg arg)
        {
            if (PanelShowedHandler != null)
            {
                PanelShowedHandler(sender, arg);
            }
        }
    }
}

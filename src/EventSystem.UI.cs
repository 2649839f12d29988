using System;

namespace Garvibex
{
    /// <summary>
    /// The hub's part for the UI's events, whose arguments carry the Garvibex.UI enums.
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

        public event EventHandler<RefreshNewMaskArg> RefreshNewMaskHandler;
        public void FireRefreshNewMaskEvent(object sender, RefreshNewMaskArg arg)
        {
            if (RefreshNewMaskHandler != null)
            {
                RefreshNewMaskHandler(sender, arg);
            }
        }

        public event EventHandler<RefreshRankArg> RefreshRankHandler;
    }
}
